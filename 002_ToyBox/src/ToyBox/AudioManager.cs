using System.Collections.Generic;
using UnityEngine;

namespace ToyBox
{
    /// <summary>
    /// BGM と SE の管理。初めて Instance を参照した時に作られ、シーンをまたいで残る。
    /// <para/>
    /// BGM は RegisterBgm で曲を決めてから PlayBgm/StopBgm。SE は QuickPlaySe で名前から直接鳴らすか、
    /// RegisterSe でキーに登録して PlaySe で鳴らし、ReleaseSe で解放する。
    /// クリップは Define.BGM_PATH / Define.SE_PATH + 名前 から読み込む。
    /// (スタンドインでは音を出さず、鳴らした内容をログに出す。フェード秒数と音量は出力に影響しない)
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>
    {
        private float bgmVolume = 1f;
        private float seVolume = 1f;

        /// <summary>
        /// 登録中の BGM
        /// </summary>
        private AudioClip bgmClip;
        private bool isBgmPlaying;

        /// <summary>
        /// RegisterSe で登録した SE(キー → クリップ)
        /// </summary>
        private readonly Dictionary<string, AudioClip> registeredSe = new Dictionary<string, AudioClip>();

        protected override bool DoesNotDestroyOnLoad => true;

        /// <summary>
        /// BGM の音量(0～1)
        /// </summary>
        public float BgmVolume
        {
            get { return bgmVolume; }
            set { bgmVolume = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// SE の音量(0～1)
        /// </summary>
        public float SeVolume
        {
            get { return seVolume; }
            set { seVolume = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// 次に PlayBgm で流す曲を決める
        /// </summary>
        /// <param name="bgmName">Define.BGM_PATH 以下のクリップ名</param>
        public void RegisterBgm(string bgmName)
        {
            bgmClip = LoadClip(Define.BGM_PATH + bgmName);
        }

        /// <summary>
        /// 登録した BGM を流す
        /// </summary>
        /// <param name="fadeSeconds">フェードインの秒数</param>
        public void PlayBgm(float fadeSeconds = 0f)
        {
            if (bgmClip == null)
            {
                return;
            }

            isBgmPlaying = true;
            Debug.Log("[Audio] BGM play " + bgmClip.name);
        }

        /// <summary>
        /// 流れている BGM を止める
        /// </summary>
        /// <param name="fadeSeconds">フェードアウトの秒数</param>
        public void StopBgm(float fadeSeconds = 0f)
        {
            if (!isBgmPlaying)
            {
                return;
            }

            isBgmPlaying = false;
            Debug.Log("[Audio] BGM stop " + bgmClip.name);
        }

        /// <summary>
        /// 名前を指定して SE を1回鳴らす
        /// </summary>
        /// <param name="seName">Define.SE_PATH 以下のクリップ名</param>
        public void QuickPlaySe(string seName)
        {
            PlaySeClip(LoadClip(Define.SE_PATH + seName), false);
        }

        /// <summary>
        /// SE をキーで登録する
        /// </summary>
        /// <param name="key">PlaySe/ReleaseSe で使うキー</param>
        /// <param name="seName">Define.SE_PATH 以下のクリップ名</param>
        public void RegisterSe(string key, string seName)
        {
            registeredSe[key] = LoadClip(Define.SE_PATH + seName);
        }

        /// <summary>
        /// 登録した SE を鳴らす
        /// </summary>
        /// <param name="isLoop">繰り返し鳴らすか</param>
        public void PlaySe(string key, bool isLoop)
        {
            AudioClip clip;
            if (!registeredSe.TryGetValue(key, out clip))
            {
                Debug.LogWarning("[Audio] SE " + key + " is not registered");
                return;
            }
            PlaySeClip(clip, isLoop);
        }

        /// <summary>
        /// 登録した SE を解放する
        /// </summary>
        public void ReleaseSe(string key)
        {
            registeredSe.Remove(key);
        }

        private void PlaySeClip(AudioClip clip, bool isLoop)
        {
            if (clip == null)
            {
                return;
            }
            Debug.Log("[Audio] SE play " + clip.name + (isLoop ? " (loop)" : ""));
        }

        private AudioClip LoadClip(string path)
        {
            AudioClip clip = Resources.Load<AudioClip>(path);
            if (clip == null)
            {
                Debug.LogWarning("[Audio] clip not found: " + path);
            }
            return clip;
        }
    }
}
