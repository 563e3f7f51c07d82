using Assets.Scripts.Memory;
using static Assets.Scripts.Scenes.Prefabs;

namespace Assets.Scripts.Scenes
{
    /// <summary>
    /// The first scene: the splash that writes a new player's starting save and opens the guide or
    /// the game.
    /// </summary>
    public static class LoadingScene
    {
        public static void Build()
        {
            Obj("Loading").AddComponent<Loading>();
            Obj("MemoryManager").AddComponent<MemoryManager>();
        }
    }
}
