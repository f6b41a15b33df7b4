using UnityEngine;
using Xunit;

// The stand-in engine is one static world: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestSetup
{
    /// <summary>
    /// Plays a 32 x 32 sandbox (GameSetup.ForSandbox) through Game.Play, waits until the game has
    /// started and closes the start message.
    /// </summary>
    public static Session StartSandbox(this Session session, string title = "Test", int budget = 100000)
    {
        Game.Play(GameSetup.ForSandbox(title, 32, false, budget));
        for (int i = 0; i < 200 && (Game.InstanceWithoutCreate == null || !Game.InstanceWithoutCreate.IsPlaying); i++)
        {
            Host.Frame(Session.Step);
        }
        for (int i = 0; i < 100 && !Game.InstanceWithoutCreate.Gui.IsShowingMessage; i++)
        {
            Host.Frame(Session.Step);
        }
        for (int i = 0; i < 20 && Game.InstanceWithoutCreate.Gui.IsShowingMessage; i++)
        {
            session.Run("press Canvas/Message/Next");
        }
        return session;
    }
}
