/// <summary>
/// Gives each named key and the two joysticks a distinct power of two, from 2 to 16384, so values
/// can be OR-ed together and tested bitwise.
/// </summary>
public class MogaKeyCode
{
	public static int KEYCODE_A = 2;
	public static int KEYCODE_B = 4;
	public static int KEYCODE_X = 8;
	public static int KEYCODE_Y = 16;
	public static int KEYCODE_UP = 32;
	public static int KEYCODE_DOWN = 64;
	public static int KEYCODE_LEFT = 128;
	public static int KEYCODE_RIGHT = 256;
	public static int KEYCODE_L1 = 512;
	public static int KEYCODE_R1 = 1024;
	public static int KEYCODE_PAUSE = 2048;
	public static int KEYCODE_SELECT = 4096;
	public static int JOYSTICK_LEFT = 8192;
	public static int JOYSTICK_RIGHT = 16384;
}
