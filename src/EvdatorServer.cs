/*
 * Talks to the game backend through form posts carrying XML in an "xml" field plus a DebugFlags
 * field. QueryServer posts to the portal and, on success outside ParadiseMode, fills the static
 * gateway, PvP and store addresses from the reply. The account-check and login coroutines post to
 * whatever gateway address is current at that moment. Start must run before any request, because
 * it creates the shared static parser and copies the inspector debug flag. Username, Password, the
 * addresses and the last response text DLString are static, so every instance shares them.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using System.Security;

public class EvdatorServer : MonoBehaviour
{

    /// <summary>
    /// Static, so Start's ParadiseMode override changes this address for all instances.
    /// </summary>
    private static string Portal_URL = "http://portal.studio.example/SpiderWeb/index.php";
    public bool ParadiseMode = false;
    private static string Paradise_URL = "http://www.studio.example/SpiderWeb_Paradise/index.php";
    private static string Gateway_URL = "http://www.publisher.example/SoccerSniper/gateway.php";
    private static string PVP_URL = "http://www.publisher.example/SoccerSniperr/pvp.php";
    private static string Store_URL = "http://www.publisher.example/SoccerSniperr/store.php";
    private static string Bundle = "http://www.publisher.example/SoccerSniperr/Bundle";
    public string Version = "1.0.8";
    public static string Username;
    public static string Password;

    public static string ID;

    /// <summary>
    /// An inspector-editable flag that Start copies into the static ServerDebugFlag, which then
    /// goes with every request.
    /// </summary>
    public string P_ServerDebugFlag = "0x00";
    private static string ServerDebugFlag = "0x00";


    /// <summary>
    /// Refreshed every frame in Update. True means the device reports some network reachability,
    /// not that the server answers.
    /// </summary>
    public bool HaveConnection;


    public static XMLParser xmlParser;
    public static string DLString = string.Empty;

    // Use this for initialization
    void Start()
    {
        if (ParadiseMode)
        {
            Portal_URL = "http://www.studio.example/SpiderWeb_Paradise/index.php";
        }
        ServerDebugFlag = P_ServerDebugFlag;
        xmlParser = new XMLParser();
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            HaveConnection = true;
        }
        else
        {
            HaveConnection = false;
        }
    }



    //呼叫查詢伺服器
    public void QueryServer()
    {

        // Parameterless wrapper so the request can be started from UI events; the game, location
        // and version values are fixed here.
        StartCoroutine(QueryServer("1", "RocketCube", "Japan", "1.00"));
    }

    //連線到入口伺服器確認伺服器位置
    public IEnumerator QueryServer(string ID, string Game, string Location, string Version)
    {
        XmlDocument XML = new XmlDocument();


        // This document, not InputString, is what gets posted, URL-escaped, in the "xml" field.
        XmlNode Node = XML.CreateNode(XmlNodeType.Element, "Root", "");
        XML.AppendChild(Node);

        XmlElement ServerNode = XML.CreateElement("Server");
        Node.AppendChild(ServerNode);

        //新增子節點Command
        XmlElement node_Command = XML.CreateElement("Command");
        node_Command.InnerText = "QueryServer";

        //新增子節點 ID
        XmlElement node_ID = XML.CreateElement("ID");
        node_ID.InnerText = "1";

        //新增子節點 Game
        XmlElement node_Game = XML.CreateElement("Game");
        node_Game.InnerText = Game;

        //新增子節點Location
        XmlElement node_Location = XML.CreateElement("Location");
        node_Location.InnerText = Location;

        //新增子節點Version
        XmlElement node_Version = XML.CreateElement("Version");
        node_Version.InnerText = Version;

        ServerNode.AppendChild(node_Command);
        ServerNode.AppendChild(node_ID);
        ServerNode.AppendChild(node_Game);
        ServerNode.AppendChild(node_Location);
        ServerNode.AppendChild(node_Version);

        string InputString = "<Root><Server>" + "<ID>1</ID>" + "<Command>QueryServer</Command>" + "<Game>" + Game + "</Game>" + "<Location>" + Location + "</Location>" + "<Version>" + Version + "</Version>" + "</Server></Root>";

        if (ParadiseMode)
        {
            Gateway_URL = "http://www.studio.example/SoccerSniper_Paradise/gateway.php";
            PVP_URL = "http://www.studio.example/SoccerSniper_Paradise/pvp.php";
            Store_URL = "http://www.studio.example/SoccerSniper_Paradise/store.php";
        }
        XmlDocument psc_value = new XmlDocument();
        WWWForm form = new WWWForm();

        // The XML is URL-escaped here, while the account-check and login coroutines post their
        // strings without this step.
        form.AddField("xml", WWW.EscapeURL((XML.OuterXml)));
        form.AddField("DebugFlags", ServerDebugFlag);
        Debug.Log(XML.OuterXml);

        Debug.Log(Portal_URL);
        WWW www = new WWW(Portal_URL, form);
        Debug.Log(www.url);
        // Yielding the WWW suspends the coroutine until the request completes or fails.
        yield return www;
        // On a network error there is no reply to read. The account check starts at once with the
        // stored credentials and the gateway address as it stands.
        if (!String.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            Debug.Log("Pass QueryServer");
            // 無法取得資訊時，代表背號不存在,可直接先行創建一個新玩家
            StartCoroutine(CheckAccountExistance(Username, Password, "Mobile"));
            //如無法與Portal 連線！
        }
        else
        {
            XMLNode ServerInfoXML = xmlParser.Parse(www.text);
            if (!ParadiseMode)
            {
                // Each address is read with a path like Root>0>Server>0>Gateway>0>_text. GetValue
                // yields null when a named key is missing, which leaves that address null.
                Gateway_URL = ServerInfoXML.GetValue("Root>0>Server>0>Gateway>0>_text");
                PVP_URL = ServerInfoXML.GetValue("Root>0>Server>0>PvP>0>_text");
                Store_URL = ServerInfoXML.GetValue("Root>0>Server>0>Store>0>_text");
            }
            if (ParadiseMode)
            {
                Gateway_URL = "http://www.studio.example/RocketCube_Paradise/gateway.php";
                PVP_URL = "http://www.studio.example/RocketCube_Paradise/pvp.php";
                Store_URL = "http://www.studio.example/RocketCube_Paradise/store.php";
            }

            Debug.Log(www.text);

            DLString = www.text;
            string datePatt = @"yyyyMMddhhmmssfff";

            // New credentials are made only when one of them is missing. With both already set,
            // nothing further is requested here.
            if (String.IsNullOrEmpty(Username) || String.IsNullOrEmpty(Password))
            {

                string ranString = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                // 沒有儲存的帳號時，以時間加一個隨機字母做新帳號
                if (String.IsNullOrEmpty(Username))
                {
                    // The username is the current time in yyyyMMddhhmmssfff (hh is a 12-hour
                    // field) plus one random uppercase letter: 17 digits and 1 letter, 18
                    // characters in all.
                    Username = System.DateTime.Now.ToString(datePatt) + ranString[UnityEngine.Random.Range(0, ranString.Length)];
                }

                // The password is the username's first five characters, or all of it if shorter;
                // CheckMobileAccountExistance derives its password the same way.
                Password = Username.Substring(0, Math.Min(5, Username.Length));

                // 無法取得資訊時，代表背號不存在,可直接先行創建一個新玩家
                StartCoroutine(CheckAccountExistance(Username, Password, "Mobile"));
            }
            Debug.Log(System.DateTime.Now.ToString(datePatt));
        }
    }


    public void CheckMobileAccountExistance(string ID)
    {

        string pass = ID.Substring(0, Math.Min(5, ID.Length));
        StartCoroutine(CheckAccountExistance(ID, pass, @"Mobile"));

    }

    // 檢查有無此玩家號碼
    public IEnumerator CheckAccountExistance(string UserName, string Password, string Type)
    {
        // SecurityElement.Escape keeps characters such as < and & in the values from breaking the
        // XML. The username here is sent with a "facebook:" prefix, unlike in Login.
        string InputString = @"<Root><Player><Command>Login</Command><Username>facebook:" + SecurityElement.Escape(UserName) + "</Username><Password>" + SecurityElement.Escape(Password) + "</Password>Options<Type>" + SecurityElement.Escape(Type) + "</Type></Player></Root>";
        string xmlString = InputString;



        WWWForm form = new WWWForm();
        form.AddField("xml", xmlString);
        form.AddField("DebugFlags", ServerDebugFlag);
        WWW www = new WWW(Gateway_URL, form);
        yield return www;

        // An error is only logged; the reply text is still parsed below.
        if (!String.IsNullOrEmpty(www.error))
        {
            // login failed;
            Debug.Log(www.error);
        }
        Debug.Log(www.text);

        DLString = www.text;
        XMLNode loginInfoXML = xmlParser.Parse(www.text);
        // The Status value of the first Player element is only logged.
        string Existance = loginInfoXML.GetValue("Root>0>Player>0>Status>0>_text");
        Debug.Log("Existance :" + Existance);
    }

    // 玩家登入
    public void Login()
    {
        // 使用內定資料登入
        StartCoroutine(Login(Username, Password, "Mobile"));
    }

    public IEnumerator Login(string UserName, string Password, string Type)
    {
        // Same request shape as the account check, but with the bare username.
        string InputString = @"<Root><Player><Command>Login</Command><Username>" + SecurityElement.Escape(UserName) + "</Username><Password>" + SecurityElement.Escape(Password) + "</Password>Options<Type>" + SecurityElement.Escape(Type) + "</Type></Player></Root>";
        string xmlString = InputString;

        WWWForm form = new WWWForm();
        form.AddField("xml", xmlString);
        form.AddField("DebugFlags", ServerDebugFlag);
        WWW www = new WWW(Gateway_URL, form);
        Debug.Log(www.url);
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            //login failed;
            Debug.Log(www.error);
        }
        Debug.Log(www.text);

        DLString = www.text;
        XMLNode loginInfoXML = xmlParser.Parse(www.text);
        string userID = loginInfoXML.GetValue("Root>0>Player>0>ID>0>_text");
        string key = loginInfoXML.GetValue("Root>0>Player>0>SK>0>_text");
    }

    public string GetPortalURL()
    {
        // In ParadiseMode this returns the alternate portal address regardless of what Start
        // stored in Portal_URL.
        if (ParadiseMode)
        {
            return Paradise_URL;
        }
        return Portal_URL;
    }

    public string GetGatewayURL()
    {
        // Holds its initial value until QueryServer replaces it from a portal reply or from
        // ParadiseMode.
        return Gateway_URL;
    }

    public string GetPVPURL()
    {
        return PVP_URL;
    }

    public string GetStoreURL()
    {
        return Store_URL;
    }
}
