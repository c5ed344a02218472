using System.Collections;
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
    /// BGM と SE はそれぞれ自分の AudioSource で鳴らし、音量は BgmVolume/SeVolume に従う。
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>
    {
        private float bgmVolume = 1f;
        private float seVolume = 1f;

        /// <summary>
        /// 登録中の BGM
        /// </summary>
        private AudioClip bgmClip;

        private AudioSource bgmSource;
        private AudioSource seSource;

        /// <summary>
        /// 実行中の BGM のフェード(無ければ null)
        /// </summary>
        private Coroutine bgmFade;

        /// <summary>
        /// RegisterSe で登録した SE(キー → クリップ)
        /// </summary>
        private readonly Dictionary<string, AudioClip> registeredSe = new Dictionary<string, AudioClip>();

        protected override bool DoesNotDestroyOnLoad => true;

        protected override void Awake()
        {
            base.Awake();
            bgmSource = gameObject.AddComponent<AudioSource>();
            bgmSource.loop = true;
            // PlayOneShot で鳴らさない SE(ループ)用
            seSource = gameObject.AddComponent<AudioSource>();
            seSource.loop = true;
        }

        /// <summary>
        /// BGM の音量(0～1)
        /// </summary>
        public float BgmVolume
        {
            get { return bgmVolume; }
            set
            {
                bgmVolume = Mathf.Clamp01(value);
                // フェード中はフェードが音量を決める
                if (bgmFade == null)
                {
                    bgmSource.volume = bgmVolume;
                }
            }
        }

        /// <summary>
        /// SE の音量(0～1)
        /// </summary>
        public float SeVolume
        {
            get { return seVolume; }
            set
            {
                seVolume = Mathf.Clamp01(value);
                seSource.volume = seVolume;
            }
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

            StopBgmFade();
            bgmSource.clip = bgmClip;
            bgmSource.volume = fadeSeconds > 0f ? 0f : bgmVolume;
            bgmSource.Play();
            if (fadeSeconds > 0f)
            {
                bgmFade = StartCoroutine(FadeBgm(fadeSeconds, true));
            }
        }

        /// <summary>
        /// 流れている BGM を止める
        /// </summary>
        /// <param name="fadeSeconds">フェードアウトの秒数</param>
        public void StopBgm(float fadeSeconds = 0f)
        {
            if (!bgmSource.isPlaying)
            {
                return;
            }

            StopBgmFade();
            if (fadeSeconds > 0f)
            {
                bgmFade = StartCoroutine(FadeBgm(fadeSeconds, false));
            }
            else
            {
                bgmSource.Stop();
            }
        }

        /// <summary>
        /// BGM の音量を fadeSeconds かけて、フェードインなら 0 から BgmVolume へ、
        /// フェードアウトなら今の音量から 0 へ変え、0 にしたら止める
        /// </summary>
        private IEnumerator FadeBgm(float fadeSeconds, bool fadeIn)
        {
            float from = bgmSource.volume;
            for (float t = 0f; t < fadeSeconds; t += Time.deltaTime)
            {
                bgmSource.volume = fadeIn ? bgmVolume * t / fadeSeconds : from * (1f - t / fadeSeconds);
                yield return null;
            }

            bgmFade = null;
            bgmSource.volume = fadeIn ? bgmVolume : 0f;
            if (!fadeIn)
            {
                bgmSource.Stop();
            }
        }

        private void StopBgmFade()
        {
            if (bgmFade != null)
            {
                StopCoroutine(bgmFade);
                bgmFade = null;
            }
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
            if (isLoop)
            {
                seSource.clip = clip;
                seSource.Play();
            }
            else
            {
                seSource.PlayOneShot(clip);
            }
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
