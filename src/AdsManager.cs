/*
 * Bridges a Unity game to an Android ad layer. On Awake, AdsManagerInfo posts the game, platform
 * and version ids to a server, sets flags in Const from the reply, and registers an
 * ExActivityListener proxy on the current Android activity. Requests go out through sendToNative
 * as a JSON object whose "cmd" is an AdJavaCmd value. Replies come back through
 * ExActivityListener.sendToUnity into ReceiveJavaMessage. All request methods share one stored
 * callback, which runs when a finished video or interstitial reports flag "1". With hasAd false,
 * no Java calls are made and a video request is answered locally with success.
 */
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//交互
public enum AdJavaCmd
{
    /// <summary>
    /// The integers, not the names, go over the bridge as the "cmd" string, so renumbering a member
    /// changes what the other side receives. The values are not in declaration order, e.g.
    /// AddInsertScreenAds is 7 and PlayAdsVideoResult is 8.
    /// </summary>
    AdsInit=1,//初始化广告
    HideAdsBanner = 2,//请求隐藏bannerajvav
    AdsClick = 3,//广告点击
    AdsImpression = 4,//广告真实曝光
    AdVideowatch = 5,//视频广告曝光
    PlayAdsVideo =6,//请求播放广告
    PlayAdsVideoResult = 8,//广告播放完毕，并给予奖励
    AddInsertScreenAds =7,//请求播放插屏广告
    AddInsertScreenAdsFinish =9,//插屏广告播放完毕
    ShowBanner =10,//请求显示锚定广告
    HideBanner =11,//请求隐藏锚定广告

}
public class AdsManagerInfo : MonoBehaviour
{
    static AdsManagerInfo managerInfo;
    AndroidJavaClass jc;
    AndroidJavaObject jo;
    string command;//发送的指令
    string receiveInfo;//接收的消息
    bool hasInit;
    /// <summary>
    /// Chooses between the Java bridge and the local simulated path in sendToNative; with it false,
    /// jc and jo are never assigned.
    /// </summary>
    bool hasAd =true;
    /// <summary>
    /// Set in Awake with no check for an existing instance, so the last AdsManagerInfo to wake
    /// wins. ExActivityListener reaches the manager only through this property.
    /// </summary>
    public static AdsManagerInfo Instance { get; set; }
    void Awake()
    {
        Instance = this;
        // The coroutine runs up to its first yield here, so the request is already sent before the
        // listener below is registered. checkInit, which calls into Java, only runs after the
        // response arrives, by which time jo is set.
        StartCoroutine("RequestServer");
        if (hasAd)
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");//获取安卓Java中的上下文对象
            jo.Call("setListener", new ExActivityListener());//将ExActivityListener这个java回调注册进来
        }
    }

    
    public IEnumerator RequestServer()
    {
        WWWForm newForm = new WWWForm();

        newForm.AddField("gameid", Const.GAME_ID);
        newForm.AddField("platid", Const.PLAT_ID);
        newForm.AddField("versionnumber", Const.VERSION_CODE);

        WWW www = new WWW("https://game.lorvano.example/s/SwitchingState.aspx", newForm);

        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {

            string jsonData = www.text; //必须要解码

            Debug.Log("===================" + jsonData);

            // The body is read as a JSON string literal that holds the JSON object, so it is
            // decoded twice: first to a .NET string, then into LitJson data. A body that is a bare
            // object makes this cast throw.
            string json = (string)JsonConvert.DeserializeObject(jsonData); //必须转成string型的json
            JsonData eData = JsonMapper.ToObject(json);

            if (eData.ContainsKey("status"))//判断成功
            {
                string content = (string)eData["status"];//获取服务器的版本信息
                // status arrives as text, e.g. "1", which Convert.ToInt32 turns into 1. Only 1
                // sets adShow and reads the per-key flags below.
                int status = Convert.ToInt32(content);
                if (status == 1)
                {
                    Const.adShow = true;
                    if (eData.ContainsKey("data"))
                    {
                        // Each of the keys 1002, 1011 and 1014 is optional. A missing key leaves
                        // its Const flag at its previous value, while a present key sets the flag
                        // from whether its status equals 1.
                        JsonData data = JsonMapper.ToObject(eData["data"].ToJson());
                        if (data.ContainsKey("1002"))
                        {
                            string banner = (string)data["1002"]["status"];
                            Const.permanent_banner = Convert.ToInt32(banner) == 1 ? true : false;
                        }

                        if (data.ContainsKey("1011"))
                        {
                            string exitapp = (string)data["1011"]["status"];//是否强制退出
                            if (Convert.ToInt32(exitapp) == 1)
                            {
                                Const.forceToExit = true;
                            }
                            else
                                Const.forceToExit = false;
                        }

                        if (data.ContainsKey("1014"))
                        {
                            string exitapp = (string)data["1014"]["status"];
                            if (Convert.ToInt32(exitapp) == 1)
                            {
                                Const.autoVedio = true;
                            }
                            else
                                Const.autoVedio = false;
                        }
                    }
                }
            }
        }
        else
        {
            
            Debug.Log(www.error);
            
        }
        // Reached after a network error as well as after success, so the native side still gets
        // its first message when the server is unreachable.
        checkInit();
    }

    private void checkInit()
    {
        Debug.Log("==================================checkInit " + hasInit);
        // hasInit makes this message go out at most once per instance. It carries cmd 2 and the
        // exit flag as "1" or "0" taken from Const.forceToExit.
        if (!hasInit)
        {
            hasInit = true;
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("cmd", ((int)AdJavaCmd.HideAdsBanner).ToString());
            data.Add("exit", Const.forceToExit ? "1" : "0");
            sendToNative(data);
        }
    }

    private void OnEnable()
    {

    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
    
    /// <summary>
    /// One pending callback shared by every request method; a new request replaces any callback
    /// that has not fired yet.
    /// </summary>
    private event Action onRewardedSuccessful;
    public void PlayAdsVideo(Action onSuccessful)
    {
        this.onRewardedSuccessful = onSuccessful;

        Dictionary<string, string> data = new Dictionary<string, string>();

        data.Add("cmd", ((int)AdJavaCmd.PlayAdsVideo).ToString());
        sendToNative(data);
    }

    public void AddInsertScreenAds(Action onSuccessful)
    {

        this.onRewardedSuccessful = onSuccessful;

        Dictionary<string, string> data = new Dictionary<string, string>();

        data.Add("cmd", ((int)AdJavaCmd.AddInsertScreenAds).ToString());
        sendToNative(data);
    }

    public void ShowBanner(Action onSuccessful)
    {
        // This callback only runs on a cmd 8 or 9 result with flag "1"; otherwise it waits until a
        // later request replaces it.
        this.onRewardedSuccessful = onSuccessful;
        Dictionary<string, string> data = new Dictionary<string, string>();

        data.Add("cmd", ((int)AdJavaCmd.ShowBanner).ToString());
        sendToNative(data);
    }

    public void HideBanner(Action onSuccessful)
    {
        this.onRewardedSuccessful = onSuccessful;
        Dictionary<string, string> data = new Dictionary<string, string>();

        data.Add("cmd", ((int)AdJavaCmd.HideBanner).ToString());
        sendToNative(data);
    }
    //调用java的函数
    private void sendToNative(Dictionary<string, string> dic)
    {
        if (hasAd)
        {
            string data = JsonConvert.SerializeObject(dic);
            Debug.Log("==================================sendToNative " + data);
            jo.Call("receiveUnityMessage", data);
        }
        else
        {
            // Without the bridge, only PlayAdsVideo gets an answer. It is looped back as a cmd 8
            // result with flag "1", so the reward callback runs synchronously inside this call,
            // and other commands are dropped.
            string cmd = string.Empty;
            if (dic.TryGetValue("cmd", out cmd))
            {
                if (cmd == ((int)AdJavaCmd.PlayAdsVideo).ToString())
                {
                    Dictionary<string, string> data = new Dictionary<string, string>();

                    data.Add("cmd", ((int)AdJavaCmd.PlayAdsVideoResult).ToString());
                    data.Add("flag", "1");
                    ReceiveJavaMessage(JsonConvert.SerializeObject(data));
                }
            }
        }
    }
    //视频广告奖励
    void ReceiveVideoReward()
    {
        if (onRewardedSuccessful != null)
        {
            onRewardedSuccessful();
        }
        // Cleared after running, so a repeated success message cannot grant the same reward twice.
        onRewardedSuccessful = null;
    }

    public void ReceiveJavaMessage(string mes)
    {
        // A payload that deserializes to null, e.g. the text "null", is logged and ignored, while
        // malformed JSON throws from DeserializeObject.
        Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(mes);
        if (dic == null)
        {
            Debug.Log("======================ReceiveJavaMessage erro " + mes);
            return;
        }
        string cmd;
        if (dic.TryGetValue("cmd", out cmd))
        {
            // int.Parse throws on a non-numeric cmd. Numbers with no active case, including
            // AdsInit, are accepted and ignored.
            switch (int.Parse(cmd))
            {
                case (int)AdJavaCmd.AdsInit:
                    {

                    }
                    break;

                case (int)AdJavaCmd.PlayAdsVideoResult://视频播放完
                    {
                        string flag;
                        dic.TryGetValue("flag", out flag);
                        // A missing flag leaves flag null, so only an explicit "1" pays out.
                        if (flag == "1")
                        {
                            ReceiveVideoReward();
                        }
                    }
                    break;

                case (int)AdJavaCmd.AddInsertScreenAdsFinish://插屏播放完
                    {
                        string flag;
                        dic.TryGetValue("flag", out flag);
                        if (flag == "1")
                        {
                            ReceiveVideoReward();
                        }
                    }
                    break;
            }
        }
        dic.Clear();
    }
}
//此类放在 Unity Scripts目录中
public class ExActivityListener : AndroidJavaProxy
{
    /// <summary>
    /// Passes the fully qualified name of the Java interface this proxy implements to
    /// AndroidJavaProxy.
    /// </summary>
    public ExActivityListener() : base("com.quaterel.crazybounce.ExActivityListener") { }

    //方法名必须跟java中回调那个IActivityListener方法一样，才能调
    public void sendToUnity(string message)
    {
        Debug.Log("==============" + message);
        // Relies on Awake having set Instance; a message arriving before that throws
        // NullReferenceException.
        AdsManagerInfo.Instance.ReceiveJavaMessage(message);
    }
}

public class PlatData : MonoBehaviour
{
    //"status": "1"//是否启用，1-启用，其它值-不启用
    public string status;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


}

public class ServerData : MonoBehaviour
{
    /// <summary>
    /// 游戏id
    /// </summary>
    public string gameid;
    public string gamename;
    public string platid;
    public string platname;
    public string status;

    public Dictionary<string, PlatData> data;
    public string Versionnumber;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
