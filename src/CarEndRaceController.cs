using UnityEngine;

public class CarEndRaceController : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Looks the child up by name, so renaming the DashBoard object breaks this.
    /// </summary>
    public void DeactivateCarDashboard()
    {
        transform.FindChild("DashBoard").gameObject.SetActive(false);
    }
    void OnEnable()
    {
        FinishLineController.onFinished += DeactivateCarDashboard;
    }
    void OnDisable()
    {
        FinishLineController.onFinished -= DeactivateCarDashboard;
    }

}
