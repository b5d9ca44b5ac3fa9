// Stand-in for the SDK's sign-in and billing service, which can't be had here: nobody is signed in
// and a payment is never made. Each answer goes to GameMain.setSdkMessage, as the SDK's callbacks would.
public static class UCGameSdk {
    static void Answer(string message) => GameMain.setSdkMessage(message);

    public static void enterUI(string page) => Answer("enterUI " + page + ": not logged in");
    public static void enterUserCenter() => Answer("enterUserCenter: not logged in");
    public static void logout() => Answer("logout: not logged in");
    public static void uPointCharge() => Answer("uPointCharge: not logged in");
    public static void submitExtendData(string type, string data) => Answer("submitExtendData " + type + ": not logged in");

    public static void pay(bool allowContinuousPay, float amount, int payWay, string serverId, string roleName, string roleId, string grade, string notifyUrl) =>
        Answer("pay " + amount + ": unpaid, not logged in");
}
