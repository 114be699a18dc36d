namespace CyvaTec.Games.Entity
{
    /// <summary>
    /// Turns a received method id and argument into the call on the service object.
    /// </summary>
    public interface IGameServiceMethodInvoker
    {
        void Invoke(object obj, int method, byte[] bytes);
    }
}
