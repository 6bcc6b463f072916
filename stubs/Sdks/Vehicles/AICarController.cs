// Stand-in for the car-physics package: AICarController and ICarAI (inputs taken from an AI script).
using UnityEngine;

public interface ICarAI
{
    float GetThrottleInput();
    float GetBrakeInput();
    float GetSteerInput();
    float GetHandbrakeInput();
    float GetClutchInput();
    bool IsEngineStarted();
    int GetTargetGear();
}

public class AICarController : CarController
{
    ICarAI aiScript;

    public void SetAiScript(ICarAI script)
    {
        aiScript = script;
    }

    void Update()
    {
        if (aiScript == null) return;
        throttleInput = aiScript.GetThrottleInput();
        brakeInput = aiScript.GetBrakeInput();
        steerInput = aiScript.GetSteerInput();
        handbrakeInput = aiScript.GetHandbrakeInput();
        clutchInput = aiScript.GetClutchInput();
    }
}
