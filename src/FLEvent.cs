/// <summary>
/// An event with only a type, the key its handlers are found by.
/// </summary>
public class FLEvent : FLEventBase {
    public FLEvent(string type) {
        this.type = type;
    }
}
