/*
 * When the HQ loads, decides whether to show the absence recap and then opens the door. The recap
 * appears only while HasShownRecap is false, only after the Fight2Done tutorial step, only when a
 * last-play time is stored, and only if at least two whole hours have passed since then. Otherwise
 * the door opens and this object deactivates. It passes itself to the recap dialogue and exposes
 * public methods to roll for a sword drop, pick a sword and fade to the loot screen, and close or
 * open the door.
 */
using System;
using UnityEngine;
using SyradexSword;
using System.Collections;

public class RecapController : MonoBehaviour
{
    public static bool HasShownRecap = false;

    /// <summary>
    /// The drop chance is the base chance plus this amount per hour away: after 10 hours, 0.01 + 10
    /// × 0.03 = 0.31.
    /// </summary>
    private const float SwordDropChangePerHour = 0.03f;
    /// <summary>
    /// A roll above this value, about 35% of the time, picks the highest-level sword; otherwise a
    /// uniformly random sword is picked.
    /// </summary>
    private const float LowestSwordUpgradeChange = 0.65f;
    private const float BaseSwordDropChange = 0.01f;

    [SerializeField]
    private CanvasGroup _transitionCanvas;

    [SerializeField]
    private DialogueRecapController _recap;

    [SerializeField]
    private GameObject _doorOpen;

    [SerializeField]
    private GameObject _doorClosed;

    [SerializeField]
    private GameObject _characters;

    [SerializeField, StreamingAssetsPath(".mp4")] 
    private string _introVideo;

    private int _hours;

    private void Awake()
    {
        _doorOpen.SetActive(false);
        _characters.SetActive(false);
        
        if(HasShownRecap)
            CloseRecap();
        else
            Init();
    }

    private void Init()
    {
        if(Player.Instance.TutorialIndex < (int)TutorialProgression.Fight2Done)
        {
            CloseRecap();
            return;
        }

        if(String.IsNullOrEmpty(Player.Instance.LastTime))
        {
            CloseRecap();
            return;
        }

        ShowRecap();       
    }

    private void ShowRecap()
    {
        DateTime currentTime;

        try
        {
            // Server time is preferred; any exception falls back to the device's UTC clock.
            currentTime = NetworkTime.GetTime();
        }
        catch(Exception)
        {
            Debug.LogWarning("[Recap] Could not get the date from the server, use device date");
            currentTime = DateTime.UtcNow;
        }

        // LastTime must hold the integer produced by DateTime.ToBinary, written as a decimal
        // string; Convert.ToInt64 throws if the string is not numeric.
        Int64 lastTimeBinary = Convert.ToInt64(Player.Instance.LastTime);
        DateTime lastTime = DateTime.FromBinary(lastTimeBinary);

        Debug.LogFormat("[Recap] last time: {0}", lastTime);
        Debug.LogFormat("[Recap] current time: {0}", currentTime);

        TimeSpan difference = currentTime.Subtract(lastTime);
        // The cast truncates, so 1 hour 59 minutes gives 1, which is below the two-hour threshold.
        _hours = (int)difference.TotalHours;

        Debug.LogFormat("[Recap] difference time: {0}", _hours);

        if(_hours < 2)
        {
            CloseRecap();
            return;
        }

        _recap.Show(this, _hours);
    }

    public void UpgradeRandomSword() 
    {
        Sword[] swords = SwordCollection.Instance.GetAllSwords();

        if(UnityEngine.Random.value > LowestSwordUpgradeChange)
        {
            Sword highestSword = swords[0];

            for(int i = 0; i < swords.Length; i++)
            {
                // Only a strictly higher level replaces the current pick, so ties keep the
                // earliest sword.
                if(highestSword.Level < swords[i].Level)
                    highestSword = swords[i];
            }

            SwordLootScreen.NewSword = highestSword;
        }
        else
        {
            SwordLootScreen.NewSword = swords[UnityEngine.Random.Range(0, swords.Length)];
        }

        SwordLootScreen.IsFromHQ = true;
        StartCoroutine(TransitionToSword());
    }

    public bool UpdateSword()
    {
        // Nothing drops when the collection is empty.
        if(SwordCollection.Instance.GetAllSwords().Length > 0 && 
            UnityEngine.Random.value < BaseSwordDropChange + _hours * SwordDropChangePerHour)
            return true;

        return false;
    }

    public void CloseRecap()
    {
        OpenDoor();
        
        // The flag keeps later HQ loads from showing the recap until Main clears it.
        HasShownRecap = true;     
        gameObject.SetActive(false);
    }

    public void OpenDoor()
    {
        _doorOpen.SetActive(true);
        _doorClosed.SetActive(false);
        _characters.SetActive(true);
    }

    private IEnumerator TransitionToSword()
    {
        float timer = 0;
        float duration = 0.5f;

        while(timer < duration)
        {
            timer += Time.deltaTime;
             _transitionCanvas.alpha = timer/duration;

            yield return null;
        }

        // The flag is set before leaving, so returning from the loot screen skips the recap.
        HasShownRecap = true;

        SceneLoader.Instance.LoadScene("LootScreen", new Color(40f/255f, 40f/255f, 40f/255f, 1f));
    }
}
