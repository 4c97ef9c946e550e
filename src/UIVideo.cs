/*
 * Shows a video clip from Resources/Videos in a RawImage. Components are fetched on the first
 * EnableVideo or DisableVideo call. EnableVideo activates the object and starts LoadVideo, which
 * waits for the asynchronous load and plays the clip into a render texture sized to the clip. It
 * also sets the layout height to keep the clip's aspect ratio. DisableVideo stops playback and
 * deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;


public class UIVideo : MonoBehaviour
{

    private VideoPlayer videoPlayer;
    private RenderTexture videoRenderTexture;
    private RawImage rawImage;
    private RectTransform rectTransform;

    private bool initialized;
    // Use this for initialization

    void Init(){
        rectTransform = GetComponent<RectTransform>();
        videoPlayer = GetComponent<VideoPlayer>();
        rawImage = GetComponent<RawImage>();
        initialized = true;
    }

    public void EnableVideo(string videoFilename)
    {
        if(!initialized){
            Init();
        }
        gameObject.SetActive(true);
        // The old texture is cleared so no stale frame shows while the clip loads.
        rawImage.texture = null;
        StartCoroutine(LoadVideo(videoFilename));
    }

    public void DisableVideo(){
        if(!initialized){
            Init();
        }
        videoPlayer.Stop();
        videoPlayer.targetTexture = null;
        rawImage.texture = null;
        gameObject.SetActive(false);
    }
    

    IEnumerator LoadVideo(string videoFileName)
    {
        Debug.Log("Load video " + videoFileName);

        var resourceRequest = Resources.LoadAsync("Videos/" + videoFileName);
        while (!resourceRequest.isDone)
        {
            yield return null;
        }

        videoPlayer.clip = resourceRequest.asset as VideoClip;

        videoPlayer.waitForFirstFrame = true;
        videoPlayer.Play();

        // A new render texture matching the clip's pixel size is made on every load; the one
        // before it is released.
        if (videoRenderTexture != null) Destroy(videoRenderTexture);
        videoRenderTexture = new RenderTexture((int)videoPlayer.clip.width, (int)videoPlayer.clip.height, 0);
        videoPlayer.targetTexture = videoRenderTexture;

        rawImage.texture = videoRenderTexture;

        rectTransform.sizeDelta = new Vector2(100, 0);

        // The height follows the clip's aspect at a width of 100, in whole numbers; a 1920×1080
        // clip gives 56.
        GetComponent<LayoutElement>().preferredHeight = (videoPlayer.clip.height * 100) / videoPlayer.clip.width;
    }
}
