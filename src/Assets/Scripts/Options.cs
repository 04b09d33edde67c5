/*
 * Wraps the saved option set. AllOptions extends OptionDefinition with one constructor for
 * defaults and one that copies another set, and ReturnOptions copies the values back into a plain
 * OptionDefinition. All three copy the same eighteen fields, so a new option must be added to each
 * of them to survive a round trip.
 */
using UnityEngine;
using System;
using Dragons.Definitions;



public class AllOptions : OptionDefinition
{
    #region constructors
    /// <summary>
    /// Defaults for a fresh player: sound, music, intro, hi-res, ads and notifications are on,
    /// counters and flags are zero or false, strings are empty, and DateLastViewed is the current
    /// local time.
    /// </summary>
    public AllOptions()
    {
        this.SoundEnabled = true;
        this.MusicEnabled = true;
        this.ShowIntro = true;
        this.EnableHiRes = true;
        this.ShowAds = true;
        this.DateLastViewed = DateTime.Now;
        this.AdsViewed = 0;
        this.KeyReward = false;
        this.isFounder = false;
        this.founderReceiptData = string.Empty;
        this.MyShareCode = string.Empty;
        // Starts at -1, while the other numeric fields start at 0.
        this.MyShareID = -1;
        this.MyShareCount = 0;
        this.RedeemedFriendCode = false;
        this.MyHighScore = 0;
        this.InviteNagged = false;
        this.ShownNewLeaderboard = false;
        this.NotificationsEnabled = true;
    }

    /// <summary>
    /// Copies field by field, so o must not be null. String fields refer to the same instances as
    /// in o.
    /// </summary>
    public AllOptions(OptionDefinition o)
    {
        this.SoundEnabled = o.SoundEnabled;
        this.MusicEnabled = o.MusicEnabled;
        this.ShowIntro = o.ShowIntro;
        this.EnableHiRes = o.EnableHiRes;
        this.ShowAds = o.ShowAds;
        this.DateLastViewed = o.DateLastViewed;
        this.AdsViewed = o.AdsViewed;
        this.KeyReward = o.KeyReward;
        this.isFounder = o.isFounder;
        this.founderReceiptData = o.founderReceiptData;
        this.MyShareCode = o.MyShareCode;
        this.MyShareID = o.MyShareID;
        this.MyShareCount = o.MyShareCount;
        this.RedeemedFriendCode = o.RedeemedFriendCode;
        this.MyHighScore = o.MyHighScore;
        this.InviteNagged = o.InviteNagged;
        this.ShownNewLeaderboard = o.ShownNewLeaderboard;
        this.NotificationsEnabled = o.NotificationsEnabled;
    }

    /// <summary>
    /// Builds a new OptionDefinition instead of returning this, so the caller gets a plain
    /// base-type instance.
    /// </summary>
    public OptionDefinition ReturnOptions()
    {
        OptionDefinition o = new OptionDefinition
        {
            SoundEnabled = this.SoundEnabled,
            MusicEnabled = this.MusicEnabled,
            ShowIntro = this.ShowIntro,
            EnableHiRes = this.EnableHiRes,
            ShowAds = this.ShowAds,
            DateLastViewed = this.DateLastViewed,
            AdsViewed = this.AdsViewed,
            KeyReward = this.KeyReward,
            isFounder = this.isFounder,
            founderReceiptData = this.founderReceiptData,
            MyShareCode = this.MyShareCode,
            MyShareID = this.MyShareID,
            MyShareCount = this.MyShareCount,
            RedeemedFriendCode = this.RedeemedFriendCode,
            MyHighScore = this.MyHighScore,
            InviteNagged = this.InviteNagged,
            ShownNewLeaderboard = this.ShownNewLeaderboard,
            NotificationsEnabled = this.NotificationsEnabled
        };

        return o;
    }
    #endregion
}
