/*
 * Runs a KERS boost with a limited duration. Pressing adds fixed power and torque to the
 * drivetrain, and holding uses up capacity at one unit per second. Releasing the input, or running
 * out, removes the bonus. The circular bar is then updated from the remaining capacity.
 */
using UnityEngine;

public class KersBehaviour : MonoBehaviour
{
    public enum Controller { Axis, Button } ;
    public KersInterfaceBehaviour KersInterface;
    private float maximalLength;
    public Drivetrain car;
    public float addedPower;
    public float addedTorque;
    [Tooltip("Determines how many seconds KERS can be used by a driver")]
    public float capacity;
    [HideInInspector]
    public bool isBoosting { get; private set; }
    private float depleted = 0;
    public Controller controller;
    private KersInput input;

    void Awake()
    {
        // The input component is found by a type name built from the Controller setting: Axis
        // finds KersAxisInputBehaviour and Button finds KersButtonInputBehaviour, on this
        // GameObject.
        this.input = (KersInput)this.GetComponent( "Kers" + this.controller.ToString() + "InputBehaviour" );
    }

    void Start()
    {
        this.maximalLength = this.KersInterface.length;
        this.isBoosting = false;
    }


    void Update()
    {
        UserInput();
        UpdateInterfaceValues();
    }

    void UserInput()
    {
        if (isDepleted())
        {
            return;
        }
        if (input.isKeyDown())
        {
            this.AddBoost();
            this.isBoosting = true;
        }
        if (input.isKey())
        {
            this.depleted += Time.deltaTime;
            // The clamp lets depleted reach capacity exactly, which the equality test in
            // isDepleted relies on.
            this.depleted = Mathf.Min(this.depleted, this.capacity);
        }
        // Once depleted, the early return above blocks all later input, so the boost must be
        // removed here, in the frame depletion is reached.
        if (input.isKeyUp() || this.isDepleted())
        {
            this.RemoveBoost();
            this.isBoosting = false;
        }
    }

    bool isDepleted()
    {
        return this.capacity == this.depleted;
    }

    void AddBoost()
    {
        this.car.maxPower += this.addedPower;
        this.car.maxTorque += this.addedTorque;
    }

    void RemoveBoost()
    {
        this.car.maxPower -= this.addedPower;
        this.car.maxTorque -= this.addedTorque;
    }

    void UpdateInterfaceValues()
    {
        // With capacity 4 and depleted 1, relativeLength is 0.75, so the bar shows three quarters
        // of its starting length.
        float relativeLength = (this.capacity - this.depleted) / this.capacity;
        this.KersInterface.length = this.maximalLength * relativeLength;
        this.KersInterface.relativeLength = relativeLength;
    }
}
