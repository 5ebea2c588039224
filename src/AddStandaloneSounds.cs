/*
 * Exposes an array of audio clips set in the inspector and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AddStandaloneSounds : MonoBehaviour
{
    public AudioClip[] sounds;

    void Awake(){
    }

    void Update(){
    }

}
