// Stand-in for the TextMesh Pro package: JumpingCat only imports the namespace.
namespace TMPro { }
