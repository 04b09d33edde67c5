// Stand-in for the YouTube-player plug-in's YoutubeVideo: turns a video link or id into a playable URL, without the network.
using UnityEngine;

public class YoutubeVideo
{
    private static YoutubeVideo instance;

    public static YoutubeVideo Instance
    {
        get { return instance ?? (instance = new YoutubeVideo()); }
    }

    public string RequestVideo(string urlOrId, int videoQuality)
    {
        string id = VideoId(urlOrId);
        if (id.Length == 0)
        {
            Debug.LogError("YoutubeVideo: no video id in '" + urlOrId + "'");
            return null;
        }
        string quality = videoQuality >= 1080 ? "hd1080" : videoQuality >= 720 ? "hd720"
            : videoQuality >= 480 ? "large" : videoQuality >= 360 ? "medium" : "small";
        return "https://www.youtube.com/embed/" + id + "?autoplay=1&vq=" + quality;
    }

    private static string VideoId(string link)
    {
        string id = (link ?? "").Trim();
        foreach (string marker in new[] { "v=", "youtu.be/", "/embed/", "/v/" })
        {
            int at = id.IndexOf(marker, System.StringComparison.Ordinal);
            if (at >= 0) { id = id.Substring(at + marker.Length); break; }
        }
        int stop = id.IndexOfAny(new[] { '&', '?', '#', '/' });
        return stop >= 0 ? id.Substring(0, stop) : id;
    }
}
