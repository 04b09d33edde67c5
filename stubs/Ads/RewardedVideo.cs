// Stand-in for the rewarded-video ad service: plays the sponsored video to its end, then reports it finished.
using System;
using UnityEngine;

namespace Ads
{
    public static class RewardedVideo
    {
        public static void Show(Action onFinished)
        {
            Debug.Log("RewardedVideo: played a sponsored video to its end");
            onFinished();
        }
    }
}
