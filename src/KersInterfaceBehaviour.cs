/*
 * Drives a circular KERS bar that the Image's material draws. Every frame, in the editor too, it
 * passes the start angle and bar length to the shader in radians. It also tints the image between
 * the empty and full colours by relativeLength.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class KersInterfaceBehaviour : MonoBehaviour
{

    private Material kers;
    

    [Tooltip("Angle on the circle from which bar grows counter clock-wise")]
    [Range(0, 360)]
    public float startAtAngle;
    [Tooltip("Length of a bar")]
    [Range(0, 360)]
    public float length;

    public Color full, empty;
    [Range(0, 1)]
    public float relativeLength = 1;

    void Awake()
    {
        this.kers = GetComponent<Image>().material;
    }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        this.SetAngle();
        this.SetLength();
        this.SetColor();

    }
    void SetAngle()
    {
        this.kers.SetFloat("_Angle", this.AngleToRadians(this.startAtAngle));
    }
    void SetLength()
    {
        this.kers.SetFloat("_Length",this.AngleToRadians(this.length));
    }
    float AngleToRadians(float angle)
    {
        // Uses 3.14 for pi, so 180 degrees becomes 3.14 radians.
        return angle / 180 * 3.14f;
    }
    void SetColor()
    {
        GetComponent<Image>().color = Color.Lerp(this.empty, this.full, relativeLength);
    }
}
