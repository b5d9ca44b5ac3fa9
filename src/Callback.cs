/// <summary>
/// A Messenger listener; receives the message's data.
/// </summary>
public delegate void Callback(object data);
