/*
 * Full-screen loading panel. Each time it is enabled it shows a hint from the hints text asset,
 * and SetProgress stretches a meter and prints a percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenBehaviour : MonoBehaviour
{
    public GameObject progressMeter;
    public GameObject progressCounter;
    public GameObject hint;
    public HintProvider provider;

    private void Awake()
    {
        TextAsset asset = Resources.Load("hints", typeof(TextAsset)) as TextAsset;
        provider = new HintProvider(asset);
    }

    private void Start()
    {
        SetProgress(0);
    }

    private void Update()
    {
    }

    private void OnEnable()
    {
        hint.transform.GetComponent<Text>().text = provider.getHint();
    }

    public void SetProgress(float progress)
    {
        RectTransform transform = progressMeter.GetComponent<RectTransform>();
        // The meter's right anchor follows progress, so 0.5 fills half of its parent's width.
        transform.anchorMax = new Vector2(progress, transform.anchorMax.y);

        // The cast truncates, so 0.456 shows as 45 %.
        int percents = (int)(progress * 100);
        progressCounter.transform.GetComponent<Text>().text = percents + " %";        
    }
}
