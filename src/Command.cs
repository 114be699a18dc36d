/*
 * Dispatches incoming messages to the subclass's invoker; Bind supplies the server session that
 * subclasses use through Session.
 */
using CyvaTec.Games.Entity;

public abstract class Command {
    public abstract IGameServiceMethodInvoker Invoker { get; }
    protected IGameServerService Session {
        get;
        private set;
    }

    internal void Bind(IGameServerService session) {
        Session = session;
    }

    public void Invoke(Message message) {
        Invoker.Invoke(this, message.Method, message.Argument);
    }
}
