/*
 * Shows on-screen feedback for achievements the session reports as earned. EnqueueAchievement,
 * subscribed in Start and removed in OnDestroy, keeps the newest achievement per level, and OnGUI
 * draws from that state on every event. Motivation badges appear in a sliding strip, Progress in a
 * centered window with continue and exit buttons, and Mastery as a full-screen movie that returns
 * to the menu when it ends. The movie starts only after any Progress window is gone, which
 * HideProgress arranges when both are pending.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(ChallengeManager))]
public class BadgeNotifier : MonoBehaviour
{
    public GUIStyle motivationWindowStyle;
    public GUIStyle progressWindowStyle;
    public GUIStyle textStyle;
    public GUIStyle continueButtonStyle;
    public GUIStyle exitButtonStyle;
    private ChallengeManager challengemanager;

    /// <summary>
    /// Slide speed is in pixels per second; the durations are the seconds before the motivation
    /// strip starts closing and before a Progress window is hidden while a Mastery is pending.
    /// </summary>
    private const float slideSpeed = 200;
    private const float motivationDuration = 4;
    private const float progressDuration = 3;

    private Achievement motivation_achievement;
    private Achievement progress_achievement;
    private Achievement mastery_achievement;

    void Start()
    {
        challengemanager = this.GetComponent<ChallengeManager>();
        // Starting both times at negative infinity makes currentPopupPosition return the fully
        // closed position until the first motivation badge arrives.
        startOpenTime = float.NegativeInfinity;
        startCloseTime = float.NegativeInfinity;
        Session.current.AchievementEarned += EnqueueAchievement;
    }

    void OnDestroy()
    {
        Session.current.AchievementEarned -= EnqueueAchievement;
    }

    /// <summary>
    /// Two clamped lerps at slideSpeed: close runs from 0 to minus the window height after
    /// startCloseTime, and the result runs from popupPosition toward close after startOpenTime.
    /// With height 100, 0.25 s after opening from -100 the strip is at -50; after startCloseTime it
    /// follows close back to -100.
    /// </summary>
    float currentPopupPosition()
    {
        float close = Mathf.Lerp(0, -motivationWindowStyle.fixedHeight, (Time.time - startCloseTime) * slideSpeed / motivationWindowStyle.fixedHeight);
        return Mathf.Lerp(popupPosition, close, (Time.time - startOpenTime) * slideSpeed / Mathf.Abs(close - popupPosition));
    }

    public bool HasProgressBadge()
    {
        return progress_achievement != null;
    }

    public bool HasMotivationBadge()
    {
        return motivation_achievement != null;
    }

    float startOpenTime;
    float startCloseTime;
    float popupPosition;
    MovieTexture movie;

    void OnGUI()
    {
        if (motivation_achievement != null)
        {
            Rect rectangle = new Rect((Screen.width - motivationWindowStyle.fixedWidth) / 2, currentPopupPosition(), motivationWindowStyle.fixedWidth, motivationWindowStyle.fixedHeight);

            GUI.BeginGroup(rectangle, motivationWindowStyle);

            // Badges are ordered by ordinal and limited to Motivation; above four, a window of
            // four is shifted to keep the new badge visible, so with ordinals 1 to 10 and a new
            // ordinal 6 it skips 3 and shows 4 to 7.
            var list = Session.current.GetAchievements().OrderBy(ach => ach.GetOrdinal()).Where(ach => ach.GetLevel() == Achievement.Level.Motivation);
            var count = list.Count();
            if (count > 4)
            {
                if (motivation_achievement.GetOrdinal() >= 4)
                {
                    if (motivation_achievement.GetOrdinal() < count)
                        list = list.Skip(motivation_achievement.GetOrdinal() - 3).Take(4);
                    else
                        list = list.Skip(motivation_achievement.GetOrdinal() - 4);
                }
                list = list.Take(4);
                count = 4;
            }

            int index = 0;
            foreach (var achievement in list)
            {
                if (achievement.passed)
                {
                    // Unpassed badges leave their 80-pixel slot empty because index still
                    // advances; the slug is used as tooltip so hovering a badge shows its name in
                    // the label below.
                    Rect mBadgePosition = new Rect((motivationWindowStyle.fixedWidth - 80 * count) / 2 + 80 * index, 30, 70, 70);
                    GUI.Label(mBadgePosition, new GUIContent(achievement.icon.GetImage(), achievement.slug), GUIStyle.none);
                }
                ++index;
            }

            string badgeAchievementText = motivation_achievement.name;
            if (GUI.tooltip.StartsWith("RVW-"))
                badgeAchievementText = Session.current.GetAchievementInfo(GUI.tooltip).name;

            Vector2 mAchievementSize = textStyle.CalcSize(new GUIContent(badgeAchievementText));
            Rect mAchievementPosition = new Rect((motivationWindowStyle.fixedWidth - mAchievementSize.x) / 2, motivationWindowStyle.fixedHeight + motivationWindowStyle.overflow.bottom, mAchievementSize.x, mAchievementSize.y);
            GUI.Label(mAchievementPosition, badgeAchievementText, textStyle);

            GUI.EndGroup();
        }

        if (progress_achievement != null)
        {
            Rect rectangle = new Rect((Screen.width - progressWindowStyle.fixedWidth) / 2, (Screen.height - progressWindowStyle.fixedHeight) / 2, progressWindowStyle.fixedWidth, progressWindowStyle.fixedHeight);

            GUILayout.BeginArea(rectangle, progressWindowStyle);

            GUILayout.Space(37);

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label(progress_achievement.icon.GetImage(), GUIStyle.none, GUILayout.Width(230), GUILayout.Height(230));
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.Space(8);
            GUILayout.Label(progress_achievement.name, textStyle);

            // While a Mastery is pending no buttons are offered, so this window closes only
            // through the scheduled HideProgress.
            if (mastery_achievement == null)
            {
                GUILayout.Space(10);
                GUILayout.BeginHorizontal();
                if (GUILayout.Button(new GUIContent(), continueButtonStyle))
                {

                    progress_achievement = null;
                }
                GUILayout.FlexibleSpace();
                if (GUILayout.Button(new GUIContent(), exitButtonStyle))
                    challengemanager.ExitToMenu();
                GUILayout.EndHorizontal();
            }

            GUILayout.EndArea();

        }

        else if (mastery_achievement != null)
        {
            // The movie is loaded once from the Mastery icon, which must be a ResourceImage whose
            // src names a MovieTexture resource; its sound plays through the AudioSource on the
            // object named Camera.
            if (movie == null)
            {
                movie = Resources.Load(((ResourceImage)mastery_achievement.icon).src, typeof(MovieTexture)) as MovieTexture;
                movie.loop = false;
                AudioSource audio = GameObject.Find("Camera").GetComponent<AudioSource>();
                audio.clip = movie.audioClip;
                movie.Play();
                audio.Play();
            }

            if (movie.isPlaying)
            {
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), movie);
            }
            else
            {
                challengemanager.ExitToMenu();
            }
        }
    }

    public void EnqueueAchievement(Achievement ach)
    { 
        if (ach == null)
            return;
        switch (ach.GetLevel())
        {
            case Achievement.Level.Motivation:
                motivation_achievement = ach;
                // Capturing the current position before resetting the times makes a new badge
                // slide from wherever the strip is rather than from fully closed.
                popupPosition = currentPopupPosition();
                startOpenTime = Time.time;
                startCloseTime = Time.time + motivationDuration;
                break;
            case Achievement.Level.Progress:
                progress_achievement = ach;
                // HideProgress is scheduled only when the other level is already present, so a
                // lone Progress waits for the continue button.
                if (mastery_achievement != null)
                    Invoke("HideProgress", progressDuration);
                break;
            case Achievement.Level.Mastery:
                mastery_achievement = ach;
                ((SmallMainGUI)FindObjectOfType(typeof(SmallMainGUI))).enabled = false;
                ((SwitchCamera)FindObjectOfType(typeof(SwitchCamera))).enabled = false;
                if (progress_achievement != null)
                    Invoke("HideProgress", progressDuration);
                break;
        }

    }   

    public void HideProgress()
    {
        // Cancels any other pending HideProgress call, so one scheduled earlier cannot clear a
        // later Progress badge.
        CancelInvoke("HideProgress");
        progress_achievement = null;
    }
}
