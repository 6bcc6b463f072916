// The scenes, built in code as the scene files would hold them: objects, components and the fields the Inspector sets.
using UnityEngine;

public static partial class Scenes
{
    public static void Build(string scene)
    {
    }
}
