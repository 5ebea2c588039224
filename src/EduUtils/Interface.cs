using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using EduUtils.Interface.Navigation;

namespace EduUtils.Interface
{
    /// <summary>
    /// Base of every game.
    /// </summary>
    public class MainGameScript : MonoBehaviour
    {
        /// <summary>
        /// Ends the game, 1 won, 0 lost, and goes back to the chapter screen.
        /// </summary>
        public void die(int state)
        {
            Debug.Log("Game ended: " + (state == 1 ? "won" : "lost"));
            Navigator.getInstance().LoadLevel("Interface_Capitol");
        }
    }

    /// <summary>
    /// One heart per life.
    /// </summary>
    public class LifeHUD : MonoBehaviour
    {
        public GameObject[] hearts;
        int lost;

        /// <summary>
        /// Takes one life and hides its heart; returns the lives left, never below 0.
        /// </summary>
        public int decreaseLifes()
        {
            if (lost < hearts.Length)
            {
                hearts[hearts.Length - 1 - lost++].SetActive(false);
            }
            return hearts.Length - lost;
        }
    }

    /// <summary>
    /// The movie the VideoPlayer scene plays next, and the scenes it leads to.
    /// </summary>
    public class MovieConfig
    {
        public enum MovieType
        {
            NORMAL
        }

        public static MovieConfig current;
        public string movie, nextScene, backScene;

        public static MovieConfig Create(string movie, string nextScene, string backScene, bool f1, bool f2, bool f3, bool f4, bool f5, MovieType type, bool f6)
        {
            current = new MovieConfig { movie = movie, nextScene = nextScene, backScene = backScene };
            return current;
        }
    }

    /// <summary>
    /// Where the chapter's playlist stands.
    /// </summary>
    public class InterfacePlayList
    {
        public static InterfacePlayList ActionList = new InterfacePlayList();
        public Chapter currentChapter = new Chapter();

        public class Chapter
        {
            public int currentIndex;
        }
    }
}

namespace EduUtils.Interface.Scorekeeping
{
    /// <summary>
    /// Each scene's score, in memory.
    /// </summary>
    public class ScoreKeeper
    {
        static ScoreKeeper instance;
        Dictionary<string, float> scores = new Dictionary<string, float>();

        public static ScoreKeeper getInstance()
        {
            if (instance == null)
            {
                instance = new ScoreKeeper();
            }
            return instance;
        }

        public void setScore(string scene, float score)
        {
            scores[scene] = score;
            Debug.Log("Score " + scene + ": " + score);
        }

        /// <summary>
        /// Scores of the scenes cap{cap}game1..cap{cap}game{count}, 0 where none.
        /// </summary>
        public float[] getScoresForCap(int cap, int count)
        {
            float[] result = new float[count];
            for (int n = 1; n <= count; n++)
            {
                scores.TryGetValue("cap" + cap + "game" + n, out result[n - 1]);
            }
            return result;
        }
    }
}

namespace EduUtils.Interface.Navigation
{
    /// <summary>
    /// Loads scenes through the SceneManager.
    /// </summary>
    public class Navigator
    {
        static Navigator instance;

        public static Navigator getInstance()
        {
            if (instance == null)
            {
                instance = new Navigator();
            }
            return instance;
        }

        /// <summary>
        /// True from LoadLevel until the scene has loaded.
        /// </summary>
        public bool isLoading { get; private set; }

        public string currentScene
        {
            get
            {
                return SceneManager.GetActiveScene().name;
            }
        }

        public void LoadLevel(string scene)
        {
            isLoading = true;
            SceneManager.sceneLoaded -= loaded;
            SceneManager.sceneLoaded += loaded;
            SceneManager.LoadScene(scene);
        }

        void loaded(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= loaded;
            isLoading = false;
        }
    }
}
