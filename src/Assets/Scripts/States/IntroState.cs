/*
 * Shows the big mission description while the camera follows the rabbid. After 100 execute calls,
 * or on a touch or A press, it animates the description out and moves to the tutorial image state
 * when Tutorial asks for it, otherwise to the game state.
 */
using UnityEngine;

public class IntroState : State
{
	private const int INTRO_TICKS = 100;

	private GameScene m_scene;
	private int m_ticks;

	public override void enter(IStatedObject _parent)
	{
		m_scene = Main.m_gameScene;
		m_ticks = 0;
		m_scene.MissionDescriptionBig.IsMissionFailed = false;
		m_scene.MissionDescriptionBig.refresh();
		m_scene.MissionDescriptionBig.animateIn();
		MSDKTracking.firstTryStartTime = System.DateTime.Now;
	}

	public override void execute()
	{
		m_scene.m_gameCamera.FollowFlyingRabbit();
		m_ticks++;
		if (m_ticks >= INTRO_TICKS || FTouchManager.getFirstTouchId(TouchPhase.Began) >= 0 || ControllerMapping.isKeyDown("buttonA", true))
		{
			m_scene.MissionDescriptionBig.animateOut(true);
			if (Tutorial.showTutorialStartImage(true))
				m_scene.m_stateMachine.changeState(m_scene.state_tutImage);
			else
				m_scene.m_stateMachine.changeState(m_scene.state_game);
		}
	}

	public override void exit()
	{
		FTouchManager.flushTouches();
	}
}
