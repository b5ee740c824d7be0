namespace BasicMvvm
{
    /// <summary>
    /// Marks a class as a message that Messenger can send to its recipients.
    /// </summary>
    public interface IMessage
    {
    }
}
