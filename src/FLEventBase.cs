/// <summary>
/// An event of a type, as FLEventDispatcherMono hands it to that type's handlers.
/// </summary>
public class FLEventBase {
    public string type;
}
