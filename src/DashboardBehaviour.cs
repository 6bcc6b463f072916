/*
 * Swaps the dashboard image every frame to show two lights. The shift light is lit when the
 * tachometer reads above shiftingRpm. The KERS light is lit while KersBehaviour reports boosting.
 * Four sprites cover the four on/off combinations.
 */
using UnityEngine;
using UnityEngine.UI;
public class DashboardBehaviour : MonoBehaviour {
    public Sprite unlit;
    public Sprite tachometerLit;
    public Sprite kersLit;
    public Sprite bothLit;
    public float shiftingRpm;
    private Image dashboard;
    private TachometerBehaviour tachometer;
    private KersBehaviour kers;
    void Awake()
    {
        // Both lookups search this object and its children, so the tachometer and KERS components
        // must be on or below the dashboard.
        this.tachometer = this.GetComponentInChildren<TachometerBehaviour>();
        this.dashboard = GetComponent<Image>();
        this.kers = this.GetComponentInChildren<KersBehaviour>();
    }
	// Use this for initialization
	void Start () {
        this.dashboard.sprite  = this.unlit;
    }

    // Update is called once per frame
    void Update ()
    {
        float tachometerRpm = tachometer.getRpm();

        bool isTachometerLit = this.isShiftingRpm(tachometerRpm);
        bool isKersLit = this.kers.isBoosting;

        if (isKersLit && isTachometerLit)
        {
            this.dashboard.sprite = this.bothLit;
        }
        else if (isKersLit)
        {
            this.dashboard.sprite = this.kersLit;
        } else if (isTachometerLit)
        {
            this.dashboard.sprite = this.tachometerLit;
        }
        else
        {
            this.dashboard.sprite = this.unlit;
        }
	
	}

    bool isShiftingRpm(float rpm)
    {
        // The test is strictly greater, so at exactly shiftingRpm the shift light stays off.
        return rpm > this.shiftingRpm;
    }
}
