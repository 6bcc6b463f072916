using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Handles the behaviour for the tutorial screen
/// </summary>
public class PagesBehaviour : MonoBehaviour 
{
    //Skip Button
    public Button NextButton;

	// Child panels storing specific screens info
	public GameObject[] panels;
	public Transform _TutorialCanvas;

	int _currentPage = 0; //0 by default

    /// <summary>
    /// Called when the pages have ended
    /// </summary>
    public Action onPagesEnd;

    /// <summary>
    /// Called when the last page is shown
    /// </summary>
    public Action onLastPage;

	/// <summary>
	/// Called from the "Next" button onclick event
	/// </summary>
	public void NextPanel()
    {

        // Moving from page i to i+1 hides i and shows i+1; the first panel must already be active.
        if ((_currentPage + 1) < panels.Length)
        {
			_currentPage++;

            panels[_currentPage-1].SetActive(false);
            panels[_currentPage].SetActive(true);

            // Check for last page
            if (_currentPage == (panels.Length - 1) && null != onLastPage)
            {
                onLastPage();
            }   
        }
        // Execute callback if all pages were shown
        else
        {
            // onPagesEnd runs before the last panel is hidden; clicking again after the end fires
            // it again.
            if (null != onPagesEnd)
            {
                onPagesEnd();
            }
            panels[_currentPage].SetActive(false);
        }

    }
}
