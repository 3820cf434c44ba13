/*
 * Checks the sprite, entity, font, touch and state-machine code without the game's scene flow.
 * Each test builds the objects it needs, sets Time.time or the screen size by hand, calls update
 * where timing matters, and reads fields such as m_sprites or m_entities directly.
 */
using UnityEngine;
using Xunit;

public class EngineTests
{
	[Fact]
	public void TweenReachesItsEndValueAtItsEndTimeAndNotBeforeItsDelay()
	{
		PlayerLoop.reset();
		FSpriteEngine engine = new FSpriteEngine(null, null, 8, 4, 64, 64, false, true);
		int id = engine.addSprite(Vector2.zero, new FFrame(0, 0, 10, 10));
		engine.setSpriteAlpha(id, 0.3f);
		// This tweens alpha from 0 to 1 (the x of the two vectors) over 0.5 seconds after a 1
		// second delay. The values asserted below fit only that reading of the last two arguments.
		engine.addTweenToSprite(id, TweenProperty.alpha, TweenStyle.in_quad, Vector2.zero, new Vector2(1, 0), 0.5f, 1f);

		// This time is still inside the delay, so the 0.3 set above is untouched.
		Time.time = 0.9f;
		engine.update();
		Assert.Equal(0.3f, engine.m_sprites[id].color.a, 3);

		// Progress is (1.25 - 1) / 0.5 = 0.5, and in_quad squares it, giving 0.25 between 0 and 1.
		Time.time = 1.25f;
		engine.update();
		Assert.Equal(0.25f, engine.m_sprites[id].color.a, 3);

		// At delay plus duration the end value is reached, and the finished tween is dropped from
		// the sprite's list.
		Time.time = 1.5f;
		engine.update();
		Assert.Equal(1f, engine.m_sprites[id].color.a, 3);
		Assert.Empty(engine.m_sprites[id].tweens);
	}

	[Fact]
	public void SpriteAttachedToAnotherParentNoLongerFollowsTheFirst()
	{
		FSpriteEngine engine = new FSpriteEngine(null, null, 8, 4, 64, 64, false, true);
		FFrame frame = new FFrame(0, 0, 10, 10);
		int first = engine.addSprite(Vector2.zero, frame);
		int second = engine.addSprite(new Vector2(100, 0), frame);
		int child = engine.addSprite(new Vector2(10, 0), frame);
		// Attaching to a second parent must detach the child from the first, so moving or removing
		// the first leaves the child where it is.
		engine.attachSprite(child, first);
		engine.attachSprite(child, second);

		engine.setSpritePosition(first, new Vector2(0, 50));
		Assert.Equal(10f, engine.getSpritePosition(child).x);
		Assert.Equal(0f, engine.getSpritePosition(child).y);
		engine.removeSprite(first);
		Assert.True(engine.m_sprites[child].alive);
	}

	[Fact]
	public void EntityPositionTweenMovesItsSpritesAlong()
	{
		PlayerLoop.reset();
		FSpriteEngine sprites = new FSpriteEngine(null, null, 8, 4, 64, 64, false, true);
		FEntityEngine entities = new FEntityEngine(4, null, 8);
		int entity = entities.addEntity(EntityType.UiElement, Vector2.zero);
		int sprite = entities.createEntitySprite(entity, sprites, new Vector3(5, 0, 0), new FFrame(0, 0, 10, 10));
		// The duration is 0.25 with no delay, so at Time.time 0.25 the back easing must sit
		// exactly on its end value.
		entities.addEntityTween(entity, TweenProperty.position, TweenStyle.ease_in_out_back, Vector2.zero, new Vector2(100, 50), 0.25f, 0f);

		Time.time = 0.25f;
		entities.update();
		Assert.Equal(new Vector3(100, 50, 0), entities.getEntityPosition(entity));
		// The sprite keeps its (5, 0, 0) offset from the entity, so 100 + 5 = 105.
		Assert.Equal(new Vector3(105, 50, 0), sprites.getSpritePosition(sprite));
	}

	[Fact]
	public void StringWidthFollowsMetricsScaleAndSpacing()
	{
		TextAsset metrics = new TextAsset();
		metrics.text = "charWidth 20\nlineHeight 32\n";
		FFontEngine font = new FFontEngine(null, 100, null, 8, false, new FCrop(0, 0, 0, 0), metrics);
		// Five characters at charWidth 20 and scale 1 give 5 × 20 = 100.
		Assert.Equal(100f, font.getStringWidth("HELLO", 1f), 3);
		font.setGlobalScale(0.5f);
		font.m_charSpacingScale = 1.2f;
		// The width is 5 × 20 × global scale 0.5 × spacing 1.2 × string scale 2 = 120.
		Assert.Equal(120f, font.getStringWidth("HELLO", 2f), 3);

		int id = font.createString("HI YOU", new Vector2(10, 0), 1f, FAlign.CENTER, FAlign.CENTER);
		// The returned id is the anchor sprite, and the six characters are expected to give it
		// five children.
		Assert.Equal(5, font.m_spriteEngine.m_sprites[id].children.Count);
		font.removeStringWithAnchor(id);
		Assert.DoesNotContain(font.m_spriteEngine.m_sprites, s => s.alive);
	}

	[Fact]
	public void TouchMapsToUiCameraCoordinates()
	{
		PlayerLoop.reset();
		Screen.width = 960;
		Screen.height = 640;
		Camera ui = new GameObject("UI Camera").AddComponent(typeof(Camera)) as Camera;
		ui.orthographic = true;
		ui.orthographicSize = 320;
		ui.transform.position = new Vector3(0, 0, -250);
		FEntityEngine entities = new FEntityEngine(4, ui, 8);
		int entity = entities.addEntity(EntityType.UiElement, new Vector2(120, -220));
		entities.m_entities[entity].touchData.size = new Vector2(10, 10);

		// A 960×640 screen with orthographicSize 320 gives one world unit per pixel, with the
		// screen centre at world (0, 0). So (600, 100) maps to (120, -220), the entity's centre.
		Assert.True(entities.isInsideTouchArea(entity, new Vector2(600, 100)));
		// (604, 96) maps to (124, -224), 4 units off on each axis and inside the 10×10 area. The
		// screen centre maps to (0, 0), far outside it.
		Assert.True(entities.isInsideTouchArea(entity, new Vector2(604, 96)));
		Assert.False(entities.isInsideTouchArea(entity, new Vector2(480, 320)));
	}

	[Fact]
	public void StateMachineRevertReturnsToThePreviousState()
	{
		StateMachine machine = new StateMachine();
		State first = new State();
		State second = new State();
		machine.changeState(first);
		machine.update(true);
		machine.changeState(second);
		// changeState only queues the new state, which becomes current on the next update.
		Assert.True(machine.isWaitingForStateChange());
		machine.update(true);
		Assert.Same(second, machine.getCurrentState());
		machine.revertToPreviousState();
		machine.update(true);
		Assert.Same(first, machine.getCurrentState());
	}
}
