using System.Reactive.Subjects;

namespace Miroria.Extensions
{
  /// <summary>
  /// Application-wide message bus; every message sent goes out on one subject.
  /// </summary>
  public class MessageBus
  {
    public static MessageBus Current { get; } = new MessageBus();

    private readonly Subject<object> _messages = new Subject<object>();

    public void SendMessage<T>(T message)
    {
      _messages.OnNext(message);
    }
  }
}
