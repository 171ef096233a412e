/*
 * Plays an end-of-game clip into a RawImage: Start points the VideoPlayer at a new 1920x1080
 * RenderTexture that the RawImage displays, and while enabled the component listens for the
 * end-video event, choosing the win or lose clip and title from its flag.
 */
using Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace UI
{
    public class VideoPlayerOnUI : Core.SingletonInstance<VideoPlayerOnUI>
    {
        public RawImage rawImage;
        public VideoPlayer videoPlayer;

        [SerializeField]
        private TMP_Text _title;
        
        [SerializeField]
        private VideoClip _winClip;

        [SerializeField]
        private VideoClip _loseClip;

        void Start()
        {
            // 创建一个 RenderTexture 用于显示视频
            RenderTexture videoTexture = new RenderTexture(1920, 1080, 0);
            videoPlayer.targetTexture = videoTexture;
            // 绑定 RenderTexture 到 RawImage 显示视频
            rawImage.texture = videoTexture;
        }

        private void OnEnable()
        {
            EventManager.PlayEndVideoEvent += PlayGameEndVideo;
        }
        private void OnDisable()
        {
            EventManager.PlayEndVideoEvent -= PlayGameEndVideo;
        }

        public void PlayVideo()
        {
            // Plays whatever clip is currently assigned, without changing it.
            videoPlayer.Play();
        }

        public void PlayGameEndVideo(bool isWin)
        {
            if (videoPlayer == null)
                return;
            
            // Stops a clip that is already playing before the clip is swapped.
            if (videoPlayer.isPlaying)
            {
                videoPlayer.Stop();
            }
            
            videoPlayer.clip = isWin ? _winClip : _loseClip;
            // Title text follows the same flag as the clip.
            _title.text = isWin ? "水军胜利" : "房管胜利";
            
            videoPlayer.Play();
            Debug.Log($"播放动画[{isWin}]");
        }
    }


}
