/*
 * Moves an object sideways with the device accelerometer, keeping it within ParallaxDistance of
 * its start x, while the hi-res option is on. setP runs at Start and on each resolution event; it
 * turns motion on or off and recaptures the start position when turning it on.
 */
using UnityEngine;
using UnityEngine.UI;

public class parallaxTest : MonoBehaviour {

    public float ParallaxDistance;
    public float speed;
    [Range(-0.2f,0.2f)]
    public float accrange;

    // Attach this script as a parent to the game object to be moved

    private Vector3 startpos;
    private float maxXRight;
    private float maxXLeft;

    public UILabel testlabel;

    private bool runP;

	void Start () {
        ResetValues();
        setP(DataManager.Options.EnableHiRes);
	}

    void OnEnable()
    {
        EventManager.gp_setresEvent += setP;
    }

    void OnDisable()
    {
        EventManager.gp_setresEvent -= setP;
    }

    void setP(bool b)
    {
        runP = b;
        if (b) ResetValues();
    }//end

    public void ResetValues()
    {
        // The bounds are taken from the current position, so calling this after the object has
        // moved shifts the allowed range. For example, x 2 with a distance of 0.5 gives a range of
        // 1.5 to 2.5.
        startpos = this.gameObject.transform.position;
        maxXRight = startpos.x + ParallaxDistance;
        maxXLeft = startpos.x - ParallaxDistance;
    }

    public void SnapBack()
    {
        // Restores the position captured by the last ResetValues.
        this.gameObject.transform.position = startpos;
    }

    void Update()
    {
        if (runP)
        {
            Vector3 dir = Vector3.zero;
            dir.x = Input.acceleration.x;
            // Only x is set, so this limits tilt readings beyond ±1 to ±1.
            if (dir.sqrMagnitude > 1)
            {
                dir.Normalize();
            }
            // Scaling by frame time makes speed the distance moved per second at full tilt.
            dir *= Time.deltaTime;
            bool noL = false;
            bool noR = false;
            // At or beyond a bound, further movement outward is blocked, while movement back
            // toward the start is still allowed.
            if (this.gameObject.transform.position.x >= maxXRight ||
                this.gameObject.transform.position.x <= maxXLeft)
            {
                if (this.gameObject.transform.position.x >= maxXRight) noR = true;
                if (this.gameObject.transform.position.x <= maxXLeft) noL = true;
            }

            if (dir.x < 0)
            {
                if (!noL)
                    transform.Translate(new Vector3(dir.x, 0, 0) * speed);
            }
            else
            {
                if (!noR)
                    transform.Translate(new Vector3(dir.x, 0, 0) * speed);
            }
        }
    }
}
