/*
 * Switches the screen between the loading, menu and game views. Awake publishes the static
 * instance and sets the frame rate. Start hides all three views and then goes to loading.
 * ChangeView shows the new view, moves the GUI camera root onto it and hides the previous view.
 */
using UnityEngine;

public class ViewController : MonoBehaviour 
{
	public static ViewController instance;	
	public static bool debug;
	public bool isDebug;
	public Transform guiCameraRoot;
	public Camera guiCamera;
	public ViewLoading viewLoading;
	public ViewMenu viewMenu;
	public ViewGameScreen viewGameScreen;

	View _currentView;
	public View currentView
	{
		get {return _currentView;}
		set {_currentView = value;}
	}

	void OnGUI()
	{
		// The content colour is fully transparent, so the "Test" label is laid out but not
		// visible.
		GUI.contentColor = new Color(0,0,0,0);
		GUILayout.Label("Test");
	}

	void Awake()
	{
		instance = this;
		// set the target frame rate to 60 FPS.
		Application.targetFrameRate = 60;
	}

	void Start()
	{
		viewMenu.Hide();
		viewLoading.Hide();
		viewGameScreen.Hide();
		ToLoading();
	}

	public void ChangeView(View view)
	{
		// The new view is shown before the old one is hidden, and passing the current view again
		// never hides it.
		view.Show();
		// The two-argument Vector3 constructor sets z to 0, so the camera root takes only the
		// view's x and y.
		guiCameraRoot.position = new Vector3(view.transform.position.x, view.transform.position.y);
		if(currentView != null && view != currentView)
		{
			currentView.Hide();
		}
		currentView = view;
	}

	public void ToLoading()
	{
		ChangeView(viewLoading);
	}

	public void ToMenu(bool disableBlur)
	{
		// GameManager is told about entering the menu before the view switch happens.
		GameManager.instance.OnMainMenuEnter();
		if (disableBlur)
		{
		    BlurManager.instance.EnableBlur(false);
		}
		ChangeView(viewMenu);
	}

	public void ToGameScreen()
	{
		GameManager.instance.OnMainMenuExit();
		ChangeView(viewGameScreen);
	}
}
