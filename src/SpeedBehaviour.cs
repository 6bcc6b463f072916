/*
 * Copies the dashboard's on-board digital speedometer text into this object's UI Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedBehaviour : MonoBehaviour
{
    public DashBoard dashboard;

    Text text;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Needs a TextMesh on that speedometer object.
        text.text = dashboard.digitalSpeedoOnBoard.GetComponent<TextMesh>().text;    
    }
}
