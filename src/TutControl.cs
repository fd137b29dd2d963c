/*
 * Shows a full-screen tutorial one texture page at a time. OnGUI moves the shared curIndex with
 * buttons, while Update changes it by horizontal swipe and rebuilds the button rectangles from the
 * screen size. Both Exit and Escape load Menu3DScene.
 */
using UnityEngine;

public class TutControl : MonoBehaviour {

public Texture[] Tuts;

public Texture NxtBtn;
public Texture PrvBtn;
public Texture ExtBtn;
public AudioClip btnClick;

Rect TutArea;
Rect NxtArea;
Rect PrvArea;
Rect ExtArea;

int curIndex;

public Vector2 oldFingurPosition;
bool allowFlibing;

void OnGUI () {
 	GUI.color = Color.white;
  	GUI.DrawTexture(TutArea, Tuts[curIndex]);
    // Next is hidden on the last page, so the modulo never wraps here: with five pages it moves 3
    // to 4 at most.
    if (curIndex != Tuts.Length - 1 ){
    if (GUI.Button(NxtArea, NxtBtn, GUIStyle.none)) {
        SoundManager.PlaySoundSimultaneously(btnClick);
        curIndex = ((curIndex + 1) % Tuts.Length);
    }
}
   if (curIndex != 0) {
    if (GUI.Button(PrvArea, PrvBtn, GUIStyle.none)) {
        SoundManager.PlaySoundSimultaneously(btnClick);

        curIndex = ((curIndex - 1 + Tuts.Length) % Tuts.Length);
    }
}
 
     if (GUI.Button(ExtArea, ExtBtn, GUIStyle.none)){
     SoundManager.PlaySoundSimultaneously(btnClick);

        Application.LoadLevel("Menu3DScene");
    }

	// link Button
	GUI.color = new Color(0,0,0,0)

;
	// The fully transparent color makes this an invisible button that works only on the first
	// page.
	if (curIndex == 0 && GUI.Button(new Rect(Screen.width*0.065f,Screen.height*0.72f, Screen.width*0.35f, Screen.height*0.1f), string.Empty)) {
		Application.OpenURL(Settings.posterURL);
	}
}

    void Start(){
    Screen.orientation = ScreenOrientation.Landscape;
        curIndex = 0;
        PlayerPrefs.SetInt("WatchTutorial", 1);
    }
    void Update(){
Rect rect = new Rect(0,0,Screen.width, Screen.height);
bool inrect = false;
    for (int i = 0; i < Input.touchCount; i++) {
    Vector2 fingerPos = Input.touches[i].position;
    int x = (int)fingerPos.x;
    // Touch y counts up from the bottom while GUI rects count down from the top, so with height
    // 720 a touch at 700 becomes 20.
    int y = Screen.height - (int)Input.touches[i].position.y;

    if(x >rect.x && x < (rect.x +rect.width) && y >rect.y && y < (rect.y + rect.height)){
    inrect = true;
    if(allowFlibing){
    // A zero previous position means there is no earlier sample. A move of over 43 pixels flips
    // one page, back for a rightward drag and forward for a leftward one, wrapping at the ends.
    // Swiping then stays locked until no touch lies inside the screen.
    if(oldFingurPosition.sqrMagnitude != 0){
	    Vector2 directionFlipe = new Vector2(x,y) - oldFingurPosition;
	    if(Mathf.Abs(directionFlipe.x) > 43 ){
	        if(directionFlipe.x > 0){
	           curIndex=((curIndex - 1 + Tuts.Length) % Tuts.Length);
	        } else{
	           curIndex=((curIndex + 1) % Tuts.Length);
	        }
	        allowFlibing = false;
	    }
	    }
	    }
    oldFingurPosition = new Vector2(x,y);
    }
    }
    if(!inrect){
    allowFlibing = true;
    oldFingurPosition = Vector2.zero;
    }

        TutArea = new Rect(0,0, Screen.width, Screen.height);

float w = Screen.width*0.3f;
float h = Screen.height*0.1f;

PrvArea = new Rect(0,Screen.height - h,w*1.1f,h);
ExtArea = new Rect(Screen.width*0.35f,Screen.height - h,w,h);
NxtArea = new Rect(Screen.width*0.7f,Screen.height - h,w*0.9f,h);

if(Input.GetKeyDown(KeyCode.Escape)) {
Application.LoadLevel("Menu3DScene");
    }
	}
}
