/*
 * Loads assets and scenes from AssetBundles downloaded over HTTP, through a single hidden
 * component that is created on first use. Callers enqueue a Request with Load or LoadScene. The
 * Start coroutine first fetches the manifest bundle and the JSON name map, then takes queued
 * requests one at a time. For each request, InternalLoad maps the asset name to a bundle name,
 * downloads the bundle and its dependencies once into loadedBundles, and then loads the asset or
 * scene. The result and final state are written back onto the shared Request object for the caller
 * to poll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// AssetBundle ローダ
/// </summary>
public class AssetBundleLoader : MonoBehaviour {

    /// <summary>
    /// ローダのシングルトン
    /// </summary>
    static AssetBundleLoader varInstance;

    /// <summary>
    /// AssetBundle をダウンロードする元の URL (ディレクトリ)
    /// </summary>
    const string URL_BASE = "http://localhost:8888/ExampleAssetGraph05Tex/Windows";

    /// <summary>
    /// ビルドが生成した AssetBundleManifest オブジェクト
    /// </summary>
    AssetBundleManifest manifest;

    /// <summary>
    /// アセット名から AssetBundle 名を引く辞書
    /// </summary>
    Map assetBundleMap;

    /// <summary>
    /// ダウンロード済みの AssetBundle の辞書
    /// </summary>
    Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// ロードリクエスト
    /// </summary>
    Queue<Request> requests = new Queue<Request>();

    /// <summary>
    /// ロードするアセットの情報
    /// </summary>
    public class Request {
        /// <summary>
        /// A request moves from NotStarted to Loading when dequeued, and then to End or Error.
        /// </summary>
        internal enum State {
            NotStarted,
            Loading,
            End,
            Error,
        }

        internal State state; // 状態。
        internal string assetName; // アセット名(拡張子を含む)。
        internal bool isScene; // アセットがシーンかどうか。
        internal Object asset; // 読み込んだアセット。

        /// <summary>
        /// Callers poll this property; it is true for both success and failure, so hasError must be
        /// checked before using asset.
        /// </summary>
        internal bool isFinished => this.state == State.End || this.state == State.Error;
        internal bool hasError => this.state == State.Error;
    }

    /// <summary>
    /// アセット・AssetBundle 名の対応
    /// </summary>
    [System.Serializable]
    public class Map {
        /// <summary>
        /// JsonUtility fills this list from a JSON object whose "data" array holds objects with
        /// assetName and assetBundleName fields.
        /// </summary>
        public List<Entry> data = new List<Entry>();
    }

    /// <summary>
    /// アセット・AssetBundle 名の対応を個別に保持
    /// </summary>
    [System.Serializable]
    public class Entry {
        public string assetName;
        public string assetBundleName;
    }

    /// <summary>
    /// マニフェストは Start で取得しておく
    /// </summary>
    IEnumerator Start() {
        // Requests can be enqueued before this point; they stay queued until the manifest and map
        // have loaded.
        yield return new WaitUntil(() => Caching.ready);
        yield return LoadManifest(URL_BASE, "ManifestBundle");
        // If the manifest or the map fails to load, the coroutine ends here and queued requests
        // are never processed.
        if (this.manifest == null) {
            Debug.LogError("manifest がロードできません");
            yield break;
        }
        yield return LoadAssetBundleMap(URL_BASE, "AssetBundleMap.json");
        if (this.assetBundleMap == null) {
            Debug.LogError("mapがロードできません");
            yield break;
        }
        while (true) {
            yield return new WaitForEndOfFrame();
            // The queue is checked once per frame, so a request waits at least until the end of
            // the current frame.
            if (!this.requests.Any()) continue;
            var r = this.requests.Dequeue();
            r.state = Request.State.Loading;
            // Each load is awaited before the next dequeue, so requests run strictly in order and
            // never overlap.
            yield return this.InternalLoad(r);
        }
    }

    private void OnGUI() {
        // Only requests still in the queue are shown; a request disappears from this list once it
        // is dequeued.
        foreach (var r in requests) {
            GUILayout.Label(r.state + ": " + r.assetName);
        }
    }

    private static AssetBundleLoader instance {
        get {
            // The loader is created lazily on first use and survives scene changes, so
            // loadedBundles persists for the whole session.
            if (varInstance == null) {
                var go = new GameObject("AssetBundleLoader");
                DontDestroyOnLoad(go);
                varInstance = go.AddComponent<AssetBundleLoader>();
            }
            return varInstance;
        }
    }

    /// <summary>
    /// アセットをロードする
    /// </summary>
    /// <param name="assetName">アセット名(拡張子を含む)</param>
    public static Request Load(string assetName) {
        // The returned Request is the only handle to the result; poll isFinished, then read asset.
        var req = new Request() { assetName = assetName, isScene = false };
        instance.requests.Enqueue(req);
        return req;
    }

    /// <summary>
    /// シーンをロードする
    /// </summary>
    /// <param name="sceneName">シーン名</param>
    public static IEnumerator LoadScene(string sceneName) {
        var req = new Request() { assetName = sceneName, isScene = true };
        req.isScene = true;
        instance.requests.Enqueue(req);
        // The caller's coroutine resumes only after the request reaches End or Error.
        yield return new WaitUntil(() => req.isFinished);
    }

    /// <summary>
    /// ロードリクエストの処理
    /// </summary>
    IEnumerator InternalLoad(Request req) {
        if (string.IsNullOrEmpty(req.assetName)) {
            req.state = Request.State.Error;
            Debug.LogError("loadエラー:アセット名が空");
            yield break;
        }
        // A name that is not in the map returns null and fails the request without any download.
        string abname = GetAssetBundleName(req.assetName);
        if (abname == null) {
            req.state = Request.State.Error;
            Debug.LogError("loadエラー:" + req.assetName);
            yield break;
        }
        // AssetBundle がメモリにない場合はダウンロードする
        if (!this.loadedBundles.ContainsKey(abname)) {
            // Dependencies are downloaded before the bundle itself, so bundles that are already
            // loaded are skipped inside Download.
            yield return LoadAssetBundle(URL_BASE, abname);
        }
        // ダウンロードした AssetBundle が取得できたか
        if (!this.loadedBundles.ContainsKey(abname) || this.loadedBundles[abname] == null) {
            // Download logs a failure and returns without storing anything, so a missing key here
            // means the download failed.
            req.state = Request.State.Error;
            Debug.LogError("loadエラー:" + req.assetName);
            yield break;
        }

        if (req.isScene) {
            yield return InternalLoadScene(req);
        } else {
            yield return InternalLoadAsset(req, abname);
        }
    }

    IEnumerator InternalLoadScene(Request req) {
        // The scene is looked up by name, which only works because its bundle was loaded just
        // before; additive mode keeps the current scenes open.
        var sync = SceneManager.LoadSceneAsync(req.assetName, LoadSceneMode.Additive);
        yield return sync;
        var scn = SceneManager.GetSceneByName(req.assetName);
        // The scene is taken as loaded by checking its name after the async operation completes.
        if (scn.isLoaded) {
            req.state = Request.State.End;
        } else {
            req.state = Request.State.Error;
            Debug.LogError("loadエラー:" + req.assetName);
            yield break;
        }
    }

    IEnumerator InternalLoadAsset(Request req, string abname) {
        var ab = this.loadedBundles[abname];
        // AssetBundle から Load する処理
        var ld = ab.LoadAssetAsync(req.assetName);
        yield return ld;
        if (ld.asset == null) {
            // 見つからなかった場合はエラー
            req.state = Request.State.Error;
            Debug.LogError("loadエラー:" + req.assetName);
            yield break;
        }
        req.asset = ld.asset;
        req.state = Request.State.End;
        Debug.Log("loaded:" + req.assetName + "/" + req.asset.GetType());
    }

    /// <summary>
    /// マニフェストをロードする
    /// </summary>
    IEnumerator LoadManifest(string urlBase, string abname) {
        yield return new WaitUntil(() => Caching.ready);
        // The manifest bundle is fetched without a hash because the manifest that would supply the
        // hash is not loaded yet.
        yield return Download(urlBase, abname, false);
        AssetBundle ab;
        if (this.loadedBundles.TryGetValue(abname, out ab)) {
            // The bundle stays in loadedBundles under its own name after the manifest is read from
            // it.
            this.manifest = ab.LoadAsset<AssetBundleManifest>("assetbundlemanifest");
        }
    }

    /// <summary>
    /// 依存する AssetBundle 全部と AssetBundle を取得する
    /// </summary>
    IEnumerator LoadAssetBundle(string urlBase, string abname) {
        yield return new WaitUntil(() => Caching.ready);
        // 依存先も併せてダウンロード
        var deps = this.manifest.GetAllDependencies(abname);
        // GetAllDependencies returns direct and indirect dependencies, so one pass covers the
        // whole chain.
        for (int i = 0; i < deps.Length; ++i) {
            var depname = deps[i];
            // 依存先のダウンロードは非同期
            yield return Download(urlBase, depname, true);
        }
        // 中味の AssetBundle
        yield return Download(urlBase, abname, true);
    }

    /// <summary>
    /// AssetBundle をダウンロードする
    /// </summary>
    IEnumerator Download(string urlBase, string abname, bool withHash) {
        // Bundles already in memory are never fetched again, which lets several bundles share one
        // dependency.
        if (this.loadedBundles.ContainsKey(abname)) yield break;
        var url = Path.Combine(urlBase, abname);
        UnityWebRequest wreq;
        if (withHash) {
            var hash = manifest.GetAssetBundleHash(abname);
            // Passing the manifest hash lets Unity's cache reuse a stored copy when the hash
            // matches; a CRC of 0 skips the CRC check.
            wreq = UnityEngine.Networking.UnityWebRequest.GetAssetBundle(url, hash, 0);
        } else {
            wreq = UnityEngine.Networking.UnityWebRequest.GetAssetBundle(url);
        }
        using (wreq) {
            yield return wreq.SendWebRequest();
            Debug.Log("http response code:" + wreq.responseCode + " " + abname);
            if (wreq.isNetworkError || wreq.isHttpError) {
                Debug.LogError("エラー " + wreq.error);
                yield break;
            }
            // The bundle is stored under its bundle name, which is the same key that InternalLoad
            // and LoadManifest use.
            this.loadedBundles[abname] = DownloadHandlerAssetBundle.GetContent(wreq);
        }
    }

    /// <summary>
    /// アセット・AssetBundle 名の対応情報をロードする
    /// </summary>
    IEnumerator LoadAssetBundleMap(string urlBase, string mapName) {
        using (var wreq = UnityEngine.Networking.UnityWebRequest.Get(Path.Combine(urlBase, mapName))) {
            yield return wreq.SendWebRequest();
            Debug.Log("http response code:" + wreq.responseCode + " " + mapName);
            if (wreq.isNetworkError || wreq.isHttpError) {
                Debug.LogError("エラー " + wreq.error);
                yield break;
            }
            // Malformed JSON throws here rather than setting the map to null.
            this.assetBundleMap = JsonUtility.FromJson<Map>(wreq.downloadHandler.text);
        }
    }

    /// <summary>
    /// アセット名から AssetBundle 名を引く
    /// </summary>
    string GetAssetBundleName(string assetName) {
        // Names are compared exactly, case included; if the same asset name appears more than
        // once, the first entry wins.
        var entry = this.assetBundleMap.data.FirstOrDefault(e => e.assetName == assetName);
        return entry != null ? entry.assetBundleName : null;
    }
}
