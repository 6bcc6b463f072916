// Stand-in for the car-physics package: CarDynamics (chooses which input controller drives the car).
using System;
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
    public enum Controller { ui, fullUi, ai }

    public Controller controller;

    public void SetController(string name)
    {
        controller = (Controller)Enum.Parse(typeof(Controller), name);
        string typeName = controller == Controller.ui ? "UICarController" : controller == Controller.fullUi ? "FullUICarController" : "AICarController";
        foreach (CarController carController in GetComponents<CarController>())
            carController.enabled = carController.GetType().Name == typeName;
    }
}
