using Alrenix.Framework.Events;

namespace Alrenix.Module.Challenge
{
    /// <summary>
    /// A handler bound to its receiver by CreateEvent; ChallengeEventFactory subscribes its
    /// ExecuteEvent to the named game event.
    /// </summary>
    public interface IChallengeEventHandler<T>
    {
        void CreateEvent(T receiver);
        void ExecuteEvent(object sender, GameEventArgs args);
    }
}
