/*
 * Wraps a ConnectContainer as a JSON POST API call and handles its reply. GetRequestFormat builds
 * the body from the container's argument and common parameters, CreateHeaderInfo sets the JSON
 * content type, and GetUrl joins a base address with the container's path. SuccessResponse parses
 * the reply and checks the code under "common". On a non-"200" code it calls the container's error
 * callback and then NetworkController's error handler; otherwise it passes the "action" part to
 * the success callback. Every step is virtual, so a subclass can replace any of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using MiniJSON;

public class AccessContainer {
    public bool isNextStart = false;

    public ConnectContainer container { get; protected set; }
    public bool isError = false;
    public int errorCode = 0;
    public string errorTitle = string.Empty;
    public string errorMsg = string.Empty;
    public int accessOrder = 0;

    /// <summary>
    /// Overwrites whatever category and protocol the container already had; CreateHeaderInfo adds
    /// the JSON header only because the protocol is POST.
    /// </summary>
    public AccessContainer(ConnectContainer container) {
        this.container = container;
        this.container.category = ConnectContainer.Category.API;
        this.container.protocol = ConnectContainer.Protocol.POST;
    }

    public virtual string GetRequestFormat() {

        var commonDic = new Dictionary<string, object>();

        //finalDicにargParamsを追加
        var finalDic = new Dictionary<string, object>();
        // Request arguments are nested under "action" and the common parameters under "common",
        // giving a body shaped like {"action":{"uuid":"…"},"common":{…}}.
        finalDic.Add("action", container.argParams);

        //finalDicにcommonDicを追加
        foreach (KeyValuePair<string, object> item in container.commonParams)
        {
            commonDic.Add(item.Key, item.Value);
        }
        finalDic.Add("common", commonDic);

        var str = Json.Serialize(finalDic);

        UnityEngine.Debug.Log("HTTP通信(RequestFormat):" + container.url);

        return str;
    }

    public virtual bool SuccessResponse(object response) 
    {
        string jsonString = (string)response;
        var deserialized = Json.Deserialize(jsonString);
        var result = deserialized as Dictionary<string, object>;

        // A reply without a "common" key calls neither callback, yet the method still returns
        // true.
        if (result.ContainsKey("common"))
        {
            var commonDictionary = result["common"] as Dictionary<string, object>;

            // Any code other than the string "200" counts as a failure. The error callback, when
            // set, runs before the network-level error handler.
            if (commonDictionary["code"].ToString() != "200")
            {
                container.errorCallBack?.Invoke(response, container.args);

                NetworkController.Instance.OnNetWorkErrorDetected(commonDictionary["code"].ToString());
            }
            else
            {
                // With no success callback set, a "200" reply is dropped silently; the bool from
                // ResponseCommon is not used here.
                if (container.successedCallBack != null)
                {
                    ResponseCommon(result);
                    container.successedCallBack(result["action"], container.args);
                }
            }
        }

        return true;
    }

    public virtual void CreateHeaderInfo(UnityWebRequest www, AccessContainer container, string param) {
        if(container.container.protocol == ConnectContainer.Protocol.POST) {
            www.SetRequestHeader("Content-Type", "application/json");
        }
    }

    public virtual string GetUrl() {
        return (Environment.GetEnvironmentVariable("TOYBOX_API_URL") ?? "https://game-api.example/") + container.url;
    }

    public virtual void ErrorResponse(object response) {

        string jsonString = (string)response;
        var deserialized = Json.Deserialize(jsonString);
        if(deserialized != null) { 

            var resultDic = deserialized as Dictionary<string, object>;
        }

        // An error callback that returns true marks the error as handled and skips the log; with
        // no callback set, nothing is logged.
        if (container.errorCallBack != null) {
            if (container.errorCallBack(response, container.args)) return;

            Debug.LogError("[ErrorResponse]通信エラー");
        }
    }

    //受取ったdictionaryにcommonが含まれているか
    public virtual bool ResponseCommon(Dictionary<string, object> dic) {
        if (dic.ContainsKey("common")) {
            return true;
        } 

        return false;
    }

    [Serializable]
    public class Common {
        public string code;
        public string message;
    }



}
