/*
 * Simulates one launched rabbid flying through a solar system. Each update sums gravity from the
 * planets in reach plus an optional black hole pull, applies jetpack thrust while fuel lasts, and
 * integrates velocity and position with dt. It then checks planet contact, first entry into each
 * planet's reach (which pays out coins and gas), and temperature. HasEnded becomes true on
 * touching a planet, freezing or leaving the bounds, and after that update does nothing. The
 * GameObject only mirrors the simulated position and rotation.
 */
using UnityEngine;

public class FlyingRabbid
{
	public GameObject m_gameObject;
	public Vector2 m_pos;
	public Vector2 m_velocity;
	public float m_rotation;
	public float m_spin;
	public float m_fuel;
	public float m_temperature;
	public bool m_hasBeenLaunched;
	public bool m_isBurning;
	public bool m_hasTouchedPlanet;
	public bool m_isFrozen;
	public bool m_hasLeftSystem;
	public bool m_hasBlackHole;
	public Vector2 m_blackHole;

	private SolarSystem m_solarSystem;
	private Bounds m_bounds;
	private bool[] m_isInReach;
	private int m_emptiedFuelTimes;
	private bool m_hasJumpedBeenTriggered;

	/// <summary>
	/// The jetpack is available from the second solar system on, or from mission index 2 in the
	/// first.
	/// </summary>
	public bool HasJetpack { get { return Main.selectedSolarSystem > 0 || Main.selectedMission >= 2; } }
	public int EmptiedFuelTimes { get { return m_emptiedFuelTimes; } }
	public bool HasJumpedBeenTriggered { get { return m_hasJumpedBeenTriggered; } }
	public bool HasEnded { get { return m_hasTouchedPlanet || m_isFrozen || m_hasLeftSystem; } }

	public FlyingRabbid(Vector2 pos, SolarSystem solarSystem, Bounds bounds)
	{
		m_solarSystem = solarSystem;
		m_bounds = bounds;
		m_pos = pos;
		m_velocity = Vector2.zero;
		m_fuel = Options.getPlayerFuel();
		m_temperature = 0f;
		m_isInReach = new bool[solarSystem.planetCount];
		// The start planet counts as already reached, so it never pays out coins or gas.
		m_isInReach[solarSystem.startPlanet] = true;

		m_gameObject = new GameObject("Flying Rabbid");
		m_gameObject.transform.position = m_pos;
	}

	public void launch(Vector2 velocity, float spin)
	{
		m_hasJumpedBeenTriggered = true;
		m_hasBeenLaunched = true;
		m_velocity = velocity;
		m_spin = spin;
	}

	public void refillFuel(float amount)
	{
		m_fuel = Mathf.Min(m_fuel + amount, Config.fuelTankSize);
	}

	public void update(bool burn, float dt)
	{
		if (!m_hasBeenLaunched || HasEnded)
			return;

		Vector2 acceleration = Vector2.zero;
		for (int i = 0; i < m_solarSystem.planetCount; i++)
		{
			SolarSystemPlanet planet = m_solarSystem.planet[i];
			Vector2 toPlanet = planet.pos - m_pos;
			float distance = toPlanet.magnitude;
			if (distance < planet.gReach)
				acceleration += toPlanet.normalized * planet.gravity * Mathf.Lerp(Config.maxGravityModifier, 1f, distance / planet.gReach);
		}

		if (m_hasBlackHole)
			acceleration += (m_blackHole - m_pos).normalized * m_solarSystem.planet[m_solarSystem.startPlanet].gravity * Config.maxGravityModifier;

		m_isBurning = burn && HasJetpack && m_fuel > 0f;
		if (m_isBurning)
		{
			// Thrust adds speed along the current direction of travel, so it never steers. Fuel is
			// spent per update, not per second.
			m_velocity += m_velocity.normalized * Config.burnSpeed * (1f + ToolBox.getPositionBetween(Options.getPlayerRocketLevel(), 0, 50));
			m_fuel -= Options.a_boostConsumption;
			if (m_fuel <= 0f)
			{
				// Fuel is clamped at zero, and each time it runs dry EmptiedFuelTimes goes up.
				m_fuel = 0f;
				m_emptiedFuelTimes++;
			}
		}

		m_velocity += acceleration * dt;
		Vector2 step = m_velocity * dt;
		m_pos += step;
		// The scene's travelled distance adds the length of each step, so curved paths count in
		// full.
		Main.m_gameScene.m_travelledDistance += step.magnitude;
		m_rotation += m_spin * 360f * dt;

		bool isNearPlanet = false;
		bool isInAtmosphere = false;
		for (int i = 0; i < m_solarSystem.planetCount; i++)
		{
			SolarSystemPlanet planet = m_solarSystem.planet[i];
			float distance = (planet.pos - m_pos).magnitude;
			if (distance < planet.size)
			{
				m_hasTouchedPlanet = true;
			}
			if (distance - planet.size < Config.freezeDistance)
				isNearPlanet = true;
			if (distance < planet.gReach)
			{
				isInAtmosphere = true;
				// Coins and gas tanks are awarded once per planet, on first entering its reach.
				// Gas is only given when the jetpack is available.
				if (!m_isInReach[i])
				{
					m_isInReach[i] = true;
					Main.m_gameScene.m_collectedCoins += planet.coins;
					Options.AddCoins(planet.coins);
					if (HasJetpack && planet.gasTanks > 0)
					{
						Main.m_gameScene.m_collectedGasTanks += planet.gasTanks;
						refillFuel(planet.gasTanks * Config.gasFromFloatingTanks);
					}
				}
			}
		}

		// Temperature stays in [-1, 0]. Inside any planet's reach it warms back towards 0. Far
		// from all planets it cools towards -1. Within freezeDistance of a surface but outside
		// every reach, it holds.
		if (isInAtmosphere)
			m_temperature = Mathf.Min(0f, m_temperature + Config.atmoMeltSpeed * dt);
		else if (!isNearPlanet)
			m_temperature = Mathf.Max(-1f, m_temperature - Config.freezeSpeed * dt);

		m_isFrozen = m_temperature <= -1f;
		// Leaving the rectangle of the system bounds in x or y ends the flight.
		m_hasLeftSystem = m_pos.x < m_bounds.min.x || m_pos.x > m_bounds.max.x || m_pos.y < m_bounds.min.y || m_pos.y > m_bounds.max.y;

		m_gameObject.transform.position = m_pos;
		m_gameObject.transform.rotation = Quaternion.Euler(0f, 0f, m_rotation);
	}

	public void destroy()
	{
		GameObject.Destroy(m_gameObject);
	}
}
