/*
 * Starts each round and hosts an SDK test panel. After an earlier win, it rerolls the enemy's
 * stats from inspector ranges. It enables the enemy at once, and enables the sword, shield and
 * enemy AI three seconds later. It quits on Escape or Home. It also draws a button that pauses the
 * game and opens a window whose buttons call the SDK and whose scroll area shows messages added
 * through setSdkMessage.
 */
using System.Collections;
using UnityEngine;

public class GameMain : MonoBehaviour
{

    public Enemy enemy;

    public ShieldByRightMouse shield;
    public SwingByTouchDown sword;
    public EnemyController npcController;

    public Vector2 lifeRange;
    public Vector2 defenseRange;
    public Vector2 attackRange;
    public Vector2 speedRange;

    /// <summary>
    /// Static, so it keeps its value across the scene reload that GameResultDisplayer starts after
    /// a win.
    /// </summary>
    public static bool WIN_FOR_ONE_TIME;
    public bool isShowWindow = false;
    private Vector2 scrollPosition = Vector2.zero;

    /// <summary>
    /// GUI rectangles are laid out for a 480 by 800 screen and scaled to the real size; on 960 by
    /// 1600, both factors are 2.
    /// </summary>
    private float m_fScreenWidth = 480;
    private float m_fScreenHeight = 800;
    private float m_fScaleWidth = 1;
    private float m_fScaleHeight = 1;
    void Awake()
    {
        m_fScaleWidth = Screen.width / m_fScreenWidth;
        m_fScaleHeight = Screen.height / m_fScreenHeight;
    }

    private static string sdkMessage = "return message:";

    IEnumerator Start()
    {
        if (WIN_FOR_ONE_TIME)
        {
            // The int overload of Random.Range excludes its maximum, hence the +1: a lifeRange of
            // (5, 8) yields 5 to 8. The float ranges below include both ends.
            enemy.maxLife = Random.Range((int)lifeRange.x, (int)lifeRange.y + 1);
            enemy.maxDefenseRate = Random.Range(defenseRange.x, defenseRange.y);
            enemy.powerAttackRate = Random.Range(attackRange.x, attackRange.y);
            enemy.speed = Random.Range(speedRange.x, speedRange.y);
            Debug.Log("Randomize enemy.");
        }

        // Stats are set before the enemy is enabled, so an Enemy that starts disabled reads the
        // new maxLife in its Start.
        enemy.enabled = true;

        // Player input and enemy attacks stay off for the first three seconds of the round.
        yield return new WaitForSeconds(3f);

        sword.enabled = true;
        shield.enabled = true;
        npcController.enabled = true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
        {
            Application.Quit();
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(380 * m_fScaleWidth, 260 * m_fScaleHeight, 100 * m_fScaleWidth, 40 * m_fScaleHeight), "openWindow"))
        {
            isShowWindow = true;
            // A timeScale of 0 freezes scaled time, so WaitForSeconds timers and Time.deltaTime
            // stop. OnGUI keeps running, so the window stays usable.
            Time.timeScale = 0;
        }
        if (isShowWindow)
        {
            // The window must be drawn on every OnGUI pass while shown. Only the closeWindow
            // button inside it clears isShowWindow.
            GUI.Window(0, new Rect(80 * m_fScaleWidth, 150 * m_fScaleHeight, 280 * m_fScaleWidth, 350 * m_fScaleHeight), DoMyFirstWindow, "SDK");
        }
    }

    private void DoMyFirstWindow(int windowID)
    {
        if (GUI.Button(new Rect(10 * m_fScaleWidth, 30 * m_fScaleHeight, 80 * m_fScaleWidth, 50 * m_fScaleHeight), "enterPage"))
        {
            UCGameSdk.enterUI("user_center");
        }
        if (GUI.Button(new Rect(100 * m_fScaleWidth, 30 * m_fScaleHeight, 80 * m_fScaleWidth, 50 * m_fScaleHeight), "userCenter"))
        {
            UCGameSdk.enterUserCenter();
        }
        if (GUI.Button(new Rect(190 * m_fScaleWidth, 30 * m_fScaleHeight, 80 * m_fScaleWidth, 50 * m_fScaleHeight), "logout"))
        {
            UCGameSdk.logout();
        }

        if (GUI.Button(new Rect(10 * m_fScaleWidth, 100 * m_fScaleHeight, 80 * m_fScaleWidth, 50 * m_fScaleHeight), "pay"))
        {
            // Sends a zero amount, with fixed test values for the remaining arguments.
            float amount = 0;
            int payWay = 24;

            UCGameSdk.pay(true, amount, payWay, "001", "demo_user", "100", string.Empty, string.Empty);
        }
        if (GUI.Button(new Rect(100 * m_fScaleWidth, 100 * m_fScaleHeight, 80 * m_fScaleWidth, 50 * m_fScaleHeight), "submitExtendData"))
        {
            // Builds a JSON object of role and zone fields with fixed sample values and submits it
            // under the createGameRole key.
            JsonData extStrObj = new JsonData();
            //角色Id
            extStrObj["roleId"] = "R0010";
            //角色名称
            extStrObj["roleName"] = "令狐一冲";
            //角色创建时间
            extStrObj["roleCTime"] = "1456397360378";
            //角色等级
            extStrObj["roleLevel"] = "99";
            //角色等级变更时间
            extStrObj["roleLevelMTime"] = "1456397361235";
            //服务器信息
            extStrObj["zoneId"] = "192825";
            //服务器名称
            extStrObj["zoneName"] = "游戏一区-逍遥谷";

            string extStr = extStrObj.ToJson();
            MonoBehaviour.print("submit extend data: " + extStr);
            UCGameSdk.submitExtendData("createGameRole", extStr);
        }

        if (GUI.Button(new Rect(190 * m_fScaleWidth, 100 * m_fScaleHeight, 80 * m_fScaleWidth, 50 * m_fScaleHeight), "uPointCharge"))
        {
            UCGameSdk.uPointCharge();
        }

        if (GUI.Button(new Rect(10 * m_fScaleWidth, 170 * m_fScaleHeight, 80 * m_fScaleWidth, 50 * m_fScaleHeight), "closeWindow"))
        {
            isShowWindow = false;
            // Restores the normal time scale that opening the window had set to 0.
            Time.timeScale = 1;
        }

        // The content is 350 scaled units tall inside an 80-unit view, so the vertical scrollbar,
        // forced on by the last argument, scrolls the message log.
        scrollPosition = GUI.BeginScrollView(new Rect(10 * m_fScaleWidth, 250 * m_fScaleHeight, 270 * m_fScaleWidth, 80 * m_fScaleHeight), scrollPosition, new Rect(0, 0, 0, 350 * m_fScaleHeight), false, true);

        GUI.Label(new Rect(0, 0, 270 * m_fScaleWidth, 350 * m_fScaleHeight), sdkMessage);

        GUI.EndScrollView();
    }

    public static void setSdkMessage(string msg)
    {
        // The log only grows; each message goes on its own line below the earlier ones.
        sdkMessage = sdkMessage + "\n" + msg;
    }

}
