/*
 * Holds everything one request needs: the url path, the action and common parameter dictionaries,
 * optional headers, success and error callbacks and a caller args object. Category and protocol
 * default to API and POST, and each instance gets a random hex token when it is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Security.Cryptography;

public class ConnectContainer {
    public enum Category {
        API,
    }

    public enum Protocol {
        GET,
        POST
    }

    public Category category = Category.API;
    public Protocol protocol = Protocol.POST;

    private const float TIME_OUT_API = 40;
    private const float TIME_OUT_RESOURCE = 120;
    private string _url;
    public string url {
        get { return _url; }
        set { _url = value; }
    }

    public Dictionary<string, object> argParams;
    public Dictionary<string, object> commonParams;
    public Dictionary<string, string> wwwHeaders;
    public Action<object, object> successedCallBack;
    public Func<object, object, bool> errorCallBack;

    //内部で生成するValue
    public string token;
    private bool isCancel;
    public object args;

    public ConnectContainer() {
        InitBase();
    }

    public ConnectContainer(string url) {
        InitBase();
        this.url = url;
    }

    /// <summary>
    /// Both constructors run this, so the dictionaries are never null and the callbacks start
    /// unset; callers add parameters and callbacks afterwards.
    /// </summary>
    private void InitBase() {
        argParams = new Dictionary<string, object>();
        commonParams = new Dictionary<string, object>();
        successedCallBack = null;
        errorCallBack = null;

        category = Category.API;
        protocol = Protocol.POST;
        isCancel = false;
        args = null;
        // Each container gets a fresh random token when it is built, before the url is assigned.
        token = CreateToken();
    }


    /// <summary>
    /// Tokenの生成
    /// </summary>
    /// <returns></returns>
    public static string CreateToken(int tokenLength = 32)
    {
            // Each byte becomes two lowercase hex digits, so the default length of 32 gives a
            // 64-character string.
            var randomBytes = new byte[tokenLength];
            // The using declaration disposes the generator when the method returns.
            using var rng = new RNGCryptoServiceProvider();
            rng.GetBytes(randomBytes);

            var buffer = new System.Text.StringBuilder();
            for (int i = 0; i < randomBytes.Length; i++)
            {
                buffer.AppendFormat("{0:x2}", randomBytes[i]);
            }
            return buffer.ToString();
    }

}
