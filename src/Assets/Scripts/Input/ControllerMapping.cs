/*
 * Keeps named controller buttons and directions, per-screen navigation maps loaded from XML
 * resources, and the queries the game uses to read input. loadControllerMappings fills the static
 * gameStates table, and getDefaultButton and getID then read it to move between buttons.
 * isKeyPressed, isKeyDown and isKeyUp go one of two ways: when MogaControllerManager reports its
 * controller connected they test a bit mask through processMogaKeys, and otherwise they poll Unity
 * axes and joystick buttons. The static blockInputs and resetInput flags, and the static direction
 * latches, are shared by every caller.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class ControllerMapping
{
	public const string DPAD_LEFT = "dpad_left";
	public const string DPAD_RIGHT = "dpad_right";
	public const string DPAD_UP = "dpad_up";
	public const string DPAD_DOWN = "dpad_down";
	public const string BUTTON_A = "buttonA";
	public const string BUTTON_B = "buttonB";
	public const string BUTTON_X = "buttonX";
	public const string BUTTON_Y = "buttonY";
	public const string BUTTON_PAUSE = "buttonPause";
	public const string BUTTON_R1 = "buttonR1";
	public const string BUTTON_L1 = "buttonL1";
	
	/// <summary>
	/// Latches for isKeyDown: a direction reports true once and stays latched until its axis comes
	/// back within ±0.1 of centre, so holding it does not repeat.
	/// </summary>
	private static bool bDpadLeft = false;
	private static bool bDpadRight = false;
	private static bool bDpadUp = false;
	private static bool bDpadDown = false;
	public static bool m_isMogaConnected = false;
		
	/// <summary>
	/// Bit masks tested by processMogaKeys: the down mask serves isKeyDown and isKeyUp, the pressed
	/// mask serves isKeyPressed.
	/// </summary>
	public static int m_MogaKeyDownKeycode = 0;
	public static int m_MogaKeyPressedKeycode = 0;
	private static int m_mogaKeyCodes;
	
	public static float m_MogaXaxis = 0.0f;
	public static float m_MogaYaxis = 0.0f;
	
	private static List<string> controllerButtonList = new List<string>();
	
	public static bool backControllReleased = false;
	public static bool coinsControllReleased = false;
	public static bool isControllerBackKeyPressed = false;
	
	/// <summary>
	/// While either flag is true, isKeyPressed and isKeyDown return false and getKeyCode returns
	/// KeyCode.None.
	/// </summary>
	public static bool resetInput = false;
	public static bool blockInputs = false;
	
	// Dictionary containing all custom controller layouts by state
	public static Dictionary<string, ControllerState> gameStates = new Dictionary<string, ControllerState>();
	
	public static string selectedButton;
	
	/// <summary>
	/// Each state is loaded once; a second call for a key already in gameStates returns early.
	/// </summary>
	public static void loadControllerMappings(string _state)
	{
		string[] stateString = new string[]{"_"};
		
		if(ControllerMapping.gameStates.Count > 0 && ControllerMapping.gameStates.ContainsKey(_state))
		{
			Debug.Log("Robin state alread added....");
			return;
		}
		
		string _data = null;
		TextAsset txtAsset;
		
		// Load Controller Mapping from Text Asset
		string _filename = "Controller/";
		_filename += "Google/";
		// The resource path is built from the state name, so state "menu" loads
		// "Controller/Google/Controller_menu".
		_filename+= "Controller_"+_state;
		
		txtAsset = (TextAsset)Resources.Load(_filename);
		_data = txtAsset.text;
		
		if(_data != null)
		{
			XmlTextReader textReader = new XmlTextReader(new StringReader(_data));
			// Clearing XmlResolver stops the reader from fetching external entities while it
			// parses the asset text.
			textReader.XmlResolver = null;
			
			string currentState = string.Empty;
			string currentButton = string.Empty;
			
			string left = string.Empty;
			string right = string.Empty;
			string up = string.Empty;
			string down = string.Empty;
			
			ControllerState _controllerState = new ControllerState();
			ButtonMapping _buttonMapping;
			_buttonMapping = new ButtonMapping();
			// The whole file fills a single ControllerState, which is stored under the last state
			// name attribute read.
			while(textReader.Read())
			{
				
				// STATE command is used for show current state and define default button.
				if(textReader.Name.Equals("state"))
				{
					// Attributes missing from the state element leave the earlier value in place.
					string _state_string = textReader.GetAttribute("name");
					if(_state_string != null)
					{
						currentState = _state_string;
					}
					
					string _defaultButton_string = textReader.GetAttribute("defaultButton");
					if(_defaultButton_string != null)
					{
						_controllerState.defaultButton = _defaultButton_string;
					}
					
				}
				// The NodeType check skips closing button tags, which carry the same name but no
				// attributes.
				if(textReader.Name.Equals("button") && textReader.NodeType == XmlNodeType.Element)
				{
					string _button_string = textReader.GetAttribute("name");
					// An empty or missing name keeps the previous currentButton.
					if(_button_string != null && _button_string!= string.Empty)
					{
						currentButton = _button_string;
					}
					if(currentButton != null)
					{
						left = textReader.GetAttribute("left");
						if(left != null)
						{
							_buttonMapping.left = left;
						}
						right = textReader.GetAttribute("right");
						if(right != null)
						{
							_buttonMapping.right = right;
						}
						up = textReader.GetAttribute("up");
						if(up != null)
						{
							_buttonMapping.up = up;
						}
						down = textReader.GetAttribute("down");
						if(down != null)
						{
							_buttonMapping.down = down;
						}
						// A button name repeated within one file makes Dictionary.Add throw.
						_controllerState.button.Add (currentButton, _buttonMapping);
					}
				}
			}
			// Add throws if the state name read from the XML is already present under a different
			// requested key.
			ControllerMapping.gameStates.Add(currentState, _controllerState);
			textReader.Close();
		}
	}
	
	public static string getDefaultButton(string state)
	{
		// Throws KeyNotFoundException when the state was never loaded.
		return ControllerMapping.gameStates[state].defaultButton;
	}
	
	/// <summary>
	/// Accepts either plain words ("left") or the DPAD constants as direction; any other direction
	/// gives string.Empty, while an unknown state or id throws.
	/// </summary>
	public static string getID(string state, string id, string direction)
	{
		if(direction == "left" || direction == DPAD_LEFT)
		{
			return ControllerMapping.gameStates[state].button[id].left;
		}
		else if(direction == "right" || direction == DPAD_RIGHT)
		{
			return ControllerMapping.gameStates[state].button[id].right;
		}
		else if(direction == "up" || direction == DPAD_UP)
		{
			return ControllerMapping.gameStates[state].button[id].up;
		}
		else if(direction == "down" || direction == DPAD_DOWN)
		{
			return ControllerMapping.gameStates[state].button[id].down;
		}
		return string.Empty;
	}
	
	public static Vector2 getLeftStick()
	{
		// The stick is zeroed while any d-pad direction is held; passing false keeps these checks
		// to the d-pad and buttons, so they do not read the stick themselves.
		if(!ControllerMapping.isControllerConnected() || ControllerMapping.isKeyPressed(DPAD_DOWN, false) || ControllerMapping.isKeyPressed(DPAD_LEFT, false) || ControllerMapping.isKeyPressed(DPAD_UP, false) || ControllerMapping.isKeyPressed(DPAD_RIGHT, false))
		{
			return Vector2.zero;
		}
		
		if(MogaControllerManager.Instance.m_isMogaControllerConnected)
		{
			m_MogaXaxis = getMogaXaxis();
			m_MogaYaxis = getMogaYaxis();
			// The Y axis from the Java side is negated so that up comes out positive, matching
			// Unity's Vertical axis.
			return new Vector2(m_MogaXaxis, -m_MogaYaxis);
		}
		else 
		{
			return new Vector2(Input.GetAxis("Horizontal"),Input.GetAxis("Vertical"));
		}
	}
	
	public static bool isKeyPressed(string key, bool considerLeftStick = true)
	{
		if(ControllerMapping.blockInputs || resetInput){
			return false;
		}
		
		if(MogaControllerManager.Instance.m_isMogaControllerConnected)
		{
			return processMogaKeys (key, ControllerMapping.m_MogaKeyPressedKeycode, considerLeftStick);
		}
		// A direction counts as held only past ±0.95, so partial tilts are ignored.
		float dpadx =Input.GetAxis("DPadHorizontal");
		float dpady =Input.GetAxis("DPadVertical");

		if(considerLeftStick) {
			float lx =Input.GetAxis("Horizontal");
		    float ly =Input.GetAxis("Vertical");
		    float mogaY =Input.GetAxis("MogaVertical");
		
		    if((lx <= -0.95f) && key == DPAD_LEFT){
		        return true;
		    }
		
		    if((lx >= 0.95f) && key == DPAD_RIGHT){
		        return true;
		    }
		
		    // Signs differ by axis: up is a positive Vertical but a negative MogaVertical or
		    // DPadVertical.
		    if( (ly >= 0.95f  || mogaY <= -0.95f ) && key == DPAD_UP){
		        return true;
		    }
		
		    if( (ly <= -0.95f  || mogaY >= 0.95f) && key == DPAD_DOWN){
		        return true;
		    }
		}

		if((dpadx <= -0.95f) && key == DPAD_LEFT){
			return true;
		}
		
		if((dpadx >= 0.95f) && key == DPAD_RIGHT){
			return true;
		}
		
		if((dpady <= -0.95f ) && key == DPAD_UP){
			return true;
		}
		
		if((dpady >= 0.95f ) && key == DPAD_DOWN){
			return true;
		}
		
		// Non-direction keys, and directions not caught above, fall through to the fixed joystick
		// button table.
		KeyCode value = getKeyCode(key);
		
		if(value != KeyCode.None)
		{
			return Input.GetKey (value);
		}

		return false;
	}
	
	public static bool isKeyDown(string key, bool considerLeftStick = true)
	{
		if(ControllerMapping.blockInputs || resetInput){
			return false;
		}
		// The bit mask is a level, not an edge, so on this path isKeyDown stays true for as long
		// as the bit remains set.
		if(MogaControllerManager.Instance.m_isMogaControllerConnected)
		{
			return processMogaKeys (key, ControllerMapping.m_MogaKeyDownKeycode, considerLeftStick);
		}
		
		float dpadx =Input.GetAxis("DPadHorizontal");
		float dpady =Input.GetAxis("DPadVertical");
		
		if(considerLeftStick) {
			float lx =Input.GetAxis("Horizontal");
		    float ly =Input.GetAxis("Vertical");
		    float mogaY =Input.GetAxis("MogaVertical");
		
		    // Left and right are re-armed only when both the stick and the d-pad are near centre;
		    // for example, lx = -1 returns true once, and later calls return false until lx is
		    // between -0.1 and 0.1.
		    if(lx < 0.1f && lx > -0.1f && dpadx < 0.1f && dpadx > -0.1f)
		    {
		        bDpadLeft = false;
		        bDpadRight = false;
		    } 
		
		    if(ly < 0.1f && ly > -0.1f && dpady < 0.1f && dpady > -0.1f)
		    {
		        bDpadUp = false;
		        bDpadDown = false;
		    }
		
		    // Because the latches are static, a second isKeyDown call for the same direction in
		    // one frame returns false after the first has latched it.
		    if((lx <= -0.95f) && key.Equals(DPAD_LEFT))
		    {
		        if(!bDpadLeft)
		        {
		            bDpadLeft = true;
		            return true;
		        }
		    }
		    else if((lx >= 0.95f) && key.Equals(DPAD_RIGHT)){
		        if(!bDpadRight)
		        {
		            bDpadRight = true;
		            return true;
		        }
		    }
		    else if((ly >= 0.95f  || mogaY <= -0.95f) && key.Equals(DPAD_UP))
		    {
		    	if(!bDpadUp)
		    	{
					bDpadUp = true;
					return true;
				}
		    }
		    else if((ly <= -0.95f || mogaY >= 0.95f)  && key.Equals(DPAD_DOWN))
		    {
		    	if(!bDpadDown)
		        {
		            bDpadDown = true;
		            return true;
		        }
		    }
		}
		else
		{
			// With the stick ignored, the latches are cleared from the d-pad axes alone.
			if(dpadx < 0.1f && dpadx > -0.1f)
			{
				bDpadLeft = false;
				bDpadRight = false;
			}
			if(dpady < 0.1f && dpady > -0.1f)
			{
				bDpadUp = false;
				bDpadDown = false;
			}
		}
		
		// This d-pad check still runs after the stick checks, so a direction already latched by
		// the stick does not fire again from the d-pad.
		if((dpadx <= -0.95f) && key.Equals(DPAD_LEFT))
		{
			if(!bDpadLeft)
			{
				bDpadLeft = true;
				return true;
			}
		}
		else if((dpadx >= 0.95f) && key.Equals(DPAD_RIGHT)){
			if(!bDpadRight)
			{
				bDpadRight = true;
				return true;
			}
		}
		else if((dpady <= -0.95f ) && key.Equals(DPAD_UP))
		{
			if(!bDpadUp)
			{
				bDpadUp = true;
				return true;
			}
		}
		else if((dpady >= 0.95f )  && key.Equals(DPAD_DOWN))
		{
			if(!bDpadDown)
			{
				bDpadDown = true;
				return true;
			}
		}
		
		KeyCode value = getKeyCode(key);
		
		if(value != KeyCode.None)
		{
			return Input.GetKeyDown (value);
		}
		
		return false;
	}
	
	public static bool isKeyUp(string key, bool considerLeftStick = true)
	{
		if(ControllerMapping.blockInputs){
			return false;
		}
		
		if(MogaControllerManager.Instance.m_isMogaControllerConnected)
		{
			// Only blockInputs suppresses this method; resetInput is not checked here, although
			// getKeyCode below still returns None when it is set.
			return processMogaKeys (key, ControllerMapping.m_MogaKeyDownKeycode, considerLeftStick);
		}
		KeyCode value = getKeyCode(key);
		if(value != KeyCode.None)
		{
			return Input.GetKeyUp (value);
		}
		
		return false;
	}
	
	private static KeyCode getKeyCode(string key)
	{
		// Returning None here makes every Input.GetKey call above fall back to false when input is
		// blocked or reset, or when no controller of either kind is connected.
		if(ControllerMapping.resetInput || ControllerMapping.blockInputs || !ControllerMapping.isControllerConnected())
		{
			return KeyCode.None;
		}
		// Names that are not in this table give KeyCode.None.
		switch (key) {
			case DPAD_UP:
			{
				return KeyCode.JoystickButton13;
			}
			case DPAD_RIGHT:
			{
				return KeyCode.JoystickButton16;
			}
			case DPAD_DOWN:
			{
				return KeyCode.JoystickButton14;
			}
			case DPAD_LEFT:
			{
				return KeyCode.JoystickButton15;
			}
			case BUTTON_A:
			{
				return KeyCode.JoystickButton0;
			}
			case BUTTON_B:
			{
				return KeyCode.JoystickButton1;
			}
			case BUTTON_X:
			{
				return KeyCode.JoystickButton2;
			}
			case BUTTON_Y:
			{
				return KeyCode.JoystickButton3;
			}
			 case BUTTON_PAUSE:
			{
				return KeyCode.JoystickButton10;
			}
			case BUTTON_R1:
			{
				return KeyCode.JoystickButton5;
			}
			case BUTTON_L1:
			{
				return KeyCode.JoystickButton4;
			}
		}
		return KeyCode.None;
	}
	
	public static bool isControllerConnected()
	{
		// True when either flag on MogaControllerManager is set.
		return (MogaControllerManager.Instance.m_isMogaControllerConnected ||MogaControllerManager.Instance.m_isControllerConnected);
	}
	
	public static int getMogaKeyPressed()
	{
		int keyCode;
		// Each of these getters builds a new AndroidJavaClass and calls a static Java method, so
		// they work only in an Android build.
		AndroidJavaClass ajc = new AndroidJavaClass("com.valdemex.mobilesdk.MobileSDKActivity");
		keyCode = ajc.CallStatic<int>("getMogaKeyPressed");
		return keyCode;
	}
	
	
	public static int getMogaKeyDown()
	{
		int keyCode;
		AndroidJavaClass ajc = new AndroidJavaClass("com.valdemex.mobilesdk.MobileSDKActivity");
		keyCode = ajc.CallStatic<int>("getMogaKeyDown");
		return keyCode;
	}
	
	public static float getMogaXaxis()
	{
		float axisX;
		AndroidJavaClass ajc = new AndroidJavaClass("com.valdemex.mobilesdk.MobileSDKActivity");
		axisX = ajc.CallStatic<float>("getMogaAxisX");
		return axisX;
	}
	
	public static float getMogaYaxis()
	{
		float axisY;
		AndroidJavaClass ajc = new AndroidJavaClass("com.valdemex.mobilesdk.MobileSDKActivity");
		axisY = ajc.CallStatic<float>("getMogaAxisY");
		return axisY;
	}
	
	/// <summary>
	/// Each check masks keyCode with one flag and returns true only when that bit is set and key
	/// names the matching button; for example, a mask with the KEYCODE_A bit set answers true for
	/// BUTTON_A and nothing else from that bit.
	/// </summary>
	public static bool processMogaKeys(string key, int keyCode, bool considerLeftStick)
	{
		if ((keyCode & MogaKeyCode.KEYCODE_A) == MogaKeyCode.KEYCODE_A) {
			if (key.Equals(BUTTON_A)) {
				return true;
			}
		}
		
		if ((keyCode & MogaKeyCode.KEYCODE_B) == MogaKeyCode.KEYCODE_B) {
			if (key.Equals(BUTTON_B)) {
				return true;
			}
		}
		
		if ((keyCode & MogaKeyCode.KEYCODE_X) == MogaKeyCode.KEYCODE_X) {
			if (key == BUTTON_X) {
				return true;
			}
		}
		
		if ((keyCode & MogaKeyCode.KEYCODE_Y) == MogaKeyCode.KEYCODE_Y) {
			if (key == BUTTON_Y) {
				return true;
			}
		}
		
		// With considerLeftStick false, the up, down and joystick bits are ignored; only the
		// KEYCODE_LEFT and KEYCODE_RIGHT bits below still report a direction.
		if(considerLeftStick) 
		{
			if ((keyCode & MogaKeyCode.KEYCODE_UP) == MogaKeyCode.KEYCODE_UP) {
				if (key == DPAD_UP) {
					return true;
				}
			}
			
			if ((keyCode & MogaKeyCode.KEYCODE_DOWN) == MogaKeyCode.KEYCODE_DOWN) {
				if (key == DPAD_DOWN) {
					return true;
				}
			}
			
			if ((keyCode & MogaKeyCode.JOYSTICK_LEFT) == MogaKeyCode.JOYSTICK_LEFT) {
				if (key == DPAD_LEFT) {
					return true;
				}
			}
			
			if ((keyCode & MogaKeyCode.JOYSTICK_RIGHT) == MogaKeyCode.JOYSTICK_RIGHT) {
				if (key == DPAD_RIGHT) {
					return true;
				}
			}
		}

		if ((keyCode & MogaKeyCode.KEYCODE_LEFT) == MogaKeyCode.KEYCODE_LEFT) {
			if (key == DPAD_LEFT) {
				return true;
			}
		}
		
		if ((keyCode & MogaKeyCode.KEYCODE_RIGHT) == MogaKeyCode.KEYCODE_RIGHT) {
			if (key == DPAD_RIGHT) {
				return true;
			}
		}
		
		if ((keyCode & MogaKeyCode.KEYCODE_R1) == MogaKeyCode.KEYCODE_R1) {
			if (key == BUTTON_R1) {
				return true;
			}
		}
		
		if ((keyCode & MogaKeyCode.KEYCODE_L1) == MogaKeyCode.KEYCODE_L1) {
			if (key == BUTTON_L1) {
				return true;
			}
		}
	 
	    if ((keyCode & MogaKeyCode.KEYCODE_PAUSE) == MogaKeyCode.KEYCODE_PAUSE)  {
			if (key == BUTTON_PAUSE) {
				return true;
			}
		}
		// Reached when no set bit matches key, and always reached when keyCode is zero.
		return false;
	}
	
}
