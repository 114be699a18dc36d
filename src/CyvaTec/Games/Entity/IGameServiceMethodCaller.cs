namespace CyvaTec.Games.Entity
{
    /// <summary>
    /// Carries a proxy's call (method id and serialized argument) to the other side.
    /// </summary>
    public interface IGameServiceMethodCaller
    {
        void Invoke(object obj, int method, byte[] argument);
    }
}
