/*
 * Counts taps on one dragon's unhatched egg and swaps the crack sprite as the count passes each
 * threshold in CrackCount. setclickamount rebuilds the state from a stored count. addclick adds
 * one per tap, updates the label and the power meter, plays a click sound, and fires the hatch
 * purchase event once the last threshold is reached. Cracks and CrackCount are used as parallel
 * arrays, and CrackCount is read in ascending order with its last entry as the hatch total. The
 * three sound tracks are registered on every enable.
 */
using UnityEngine;

public class EggCrack : MonoBehaviour
{
    public int DragonID;
    public Sprite[] Cracks;
    /// <summary>
    /// CrackCount[i] is the tap count at which Cracks[i] appears; the last entry is both the hatch
    /// total and the label's denominator.
    /// </summary>
    public int[] CrackCount;
    private int clickAmount;
    /// <summary>
    /// The index of the next threshold waiting to be reached.
    /// </summary>
    private int currentindex;
    private UI2DSprite _crack;
    /// <summary>
    /// Scales clickAmount before any comparison; at 1, clicks and clickAmount are the same.
    /// </summary>
    private int TESTING_MULTIPLER = 1;
    public float sfxVolume = 0.15f;
    public string clickSound = "Click_01";
    public string clickSound2 = "Click_02";
    public string crackSound = "Egg-Crack";

    void Start()
    {
        _crack = gameObject.GetComponent<UI2DSprite>();
    }

    void OnEnable()
    {
        EventManager.gp_setcrackclickEvent += setclickamount;
        EventManager.gp_addcrackclickEvent += addclick;

        AudioMan.GetInstance().addTrack(new AudioTrack(clickSound, (AudioClip)Resources.Load("SoundFX/" + clickSound), TrackType.SFX, sfxVolume));
        AudioMan.GetInstance().addTrack(new AudioTrack(clickSound2, (AudioClip)Resources.Load("SoundFX/" + clickSound2), TrackType.SFX, sfxVolume));
        AudioMan.GetInstance().addTrack(new AudioTrack(crackSound, (AudioClip)Resources.Load("SoundFX/" + crackSound), TrackType.SFX, sfxVolume));
    }

    void OnDisable()
    {
        EventManager.gp_setcrackclickEvent -= setclickamount;
        EventManager.gp_addcrackclickEvent -= addclick;
    }

    private void showcrack(int index)
    {
        // An index of -1 clears the sprite, so no crack is shown.
        if (index == -1)
        {
            _crack.sprite2D = null;
        }
        else
        {
            _crack.sprite2D = Cracks[index];
        }
    }

    private void setclickamount(int amount, int id)
    {
        if (id == DragonID)
        {
            clickAmount = amount;
            bool cracked = false;
            currentindex = 0;

            // The loop stops at the first threshold not yet reached. Example: with CrackCount
            // {10,20,30} and an amount of 25, indices 0 and 1 pass and 2 breaks, so Cracks[1]
            // shows and currentindex becomes 2. With an amount of 5, the sprite is cleared and
            // currentindex stays 0.
            for (int i = 0; i < CrackCount.Length; i++)
            {
                if (clickAmount >= CrackCount[i])
                {
                    cracked = true;
                    currentindex = i;
                }
                else
                {
                    break;
                }
            }

            if (cracked)
            {
                showcrack(currentindex);
                currentindex++;
            }
            else
            {
                showcrack(-1);
            }

            EventManager.ui_UpdateSmallLabel(clickAmount + "/" + CrackCount[CrackCount.Length - 1]);
            // The meter is taps divided by 100, so 50 taps gives 0.5, whatever the hatch total is.
            float power = clickAmount / 100f;
            EventManager.ui_UpdatePowerMeter(power);
        }
    }

    private void addclick(int id)
    {
        if (id == DragonID)
        {
            int lastIndex = CrackCount.Length - 1;
            clickAmount++;
            int clicks = clickAmount * TESTING_MULTIPLER;

            EventManager.ui_UpdateSmallLabel(clicks + "/" + CrackCount[lastIndex]);
            float power = clicks / 100f;
            EventManager.ui_UpdatePowerMeter(power);

            // Random.Range with integers leaves out the maximum, so it returns 1 to 99; values 1
            // to 29 pick the second sound, about 29% of the time.
            if (Random.Range(1, 100) < 30)
            {
                AudioMan.GetInstance().play(clickSound2, 0f);
            }
            else
            {
                AudioMan.GetInstance().play(clickSound, 0f);
            }

            if (clicks < CrackCount[lastIndex])
            {
                // At most one threshold is passed per tap. currentindex cannot pass lastIndex
                // here, because clicks is still below the last threshold.
                if (clicks >= CrackCount[currentindex])
                {
                    showcrack(currentindex);
                    currentindex++;
                    AudioMan.GetInstance().play(crackSound, 0f);
                }
                else if (clicks < CrackCount[0])
                {
                    showcrack(-1);
                }
            }
            else
            {
                // Fires on every tap while the count is at or above the total, not only on the
                // first one.
                EventManager.gp_OnUpgradePurchase("hatchdragon2", string.Empty);
            }
        }
    }
}
