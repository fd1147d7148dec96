using LanleVo;
using LanleVo.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVo.Enemy
{
	/// <summary>
	/// Runs one timed wave of jugglers and keeps their count topped up until the duration ends.
	/// </summary>
	public class JugglerSession : EnemySession 
	{
		//Extraneous Constants
		private static readonly WaitForSeconds TIME_BETWEEN_JUGGLERS = CoroutineWait.ONE;
		private static readonly WaitForSeconds MONITOR_INTERVAL = CoroutineWait.ZERO_500;

		//Serialized Fields
		[SerializeField] private int numberOfJugglers;
		[SerializeField] private float jugglerDamage;

		[SerializeField] private EnemyTemplateConfig template;

		//XRange for randomly placing jugglers in
		[SerializeField] private FloatValueRange xInstantiationRange = new FloatValueRange(-1.75f, 1.75f);
		
		//Location at which to spawn jugglers at.
		[SerializeField] private float yInstantiationPosition = 10;
		
		//All jugglers in session. Used for monitoring.
		private List<GameObject> sessionJugglers = new List<GameObject> ();


		/// <summary>
		/// Toggles session as a session taking place in the Orbit room and begins a session.
		/// </summary>
		private void OnEnable()
		{
			// Registers this session as an active orbit enemy while it runs.
			GlobalObject.Instance.ActiveOrbitEnemies.Add(gameObject);
			sessionActive = true;

			if (template != null)
			{
				SetTemplateValues(template.Config);
			}
			
			StartCoroutine(_PlaySession());
		}


		private void OnDisable()
		{
			StopAllCoroutines();
		}


		/// <summary>
		/// Emits jugglers in succession, immediately stops if earth "dies", hence
		/// jugglers won't spawn.
		/// </summary>
		private IEnumerator _PlaySession()
		{
			float startTime = Time.time;
			int instances = 0;

			// Spawns one per second until the count is reached, stopping early if the planet is no
			// longer alive.
			while (GlobalObject.Instance.EarthHealth.IsAlive && instances < numberOfJugglers)
			{
				EmitJuggler();
				instances++;

				yield return TIME_BETWEEN_JUGGLERS;	
			}

			Coroutine monitorCoroutine = StartCoroutine(_MonitorJugglers());
			
			// duration is timed from the session start, so the spawn period counts toward it.
			while (sessionActive && Time.time - startTime <= duration)
			{
				yield return CoroutineWait.ZERO_500;
			}
			
			StopCoroutine(monitorCoroutine);
			EndSession();
		}


		/// <summary>
		/// Monitors references to jugglers in the session. Ensures that when one
		/// is destroyed, a new one is created.
		/// </summary>
		private IEnumerator _MonitorJugglers()
		{ 
			while (true)
			{
				// Refills one juggler per half-second whenever one has reported its removal, while
				// the planet is alive.
				if (GlobalObject.Instance.EarthHealth.IsAlive && sessionJugglers.Count < numberOfJugglers)
				{
					EmitJuggler();
				}
				
				yield return MONITOR_INTERVAL;	
			}
		}


		private void EmitJuggler()
		{
			GameObject juggler;
			
			// Pulls again if the pool hands back an object already tracked by this session.
			do
			{
				juggler = GlobalObject.Instance.EnemyPoolManager.GetPoolFor(EnemyType.JUGGLER).GetPooledObject();
			}
			while (sessionJugglers.Contains(juggler));
			
			//Position the juggler.
			Vector2 instantiationPosition = new Vector2(xInstantiationRange.RandomValue(), yInstantiationPosition);
			 
			EnemyTemplateConfig enemyTemplate = juggler.GetComponent<EnemyTemplateConfig>();
			EnemyTemplate config = enemyTemplate.Config;
			config.Position = instantiationPosition;
			config.Damage = jugglerDamage;
			
			// EnemyTemplate is copied out, edited and assigned back, so the changes only apply
			// through this assignment.
			enemyTemplate.Config = config;
			
			//Tell the juggler that it's in a session, and who to report to.
			Juggler jugglerClass = juggler.GetComponent<Juggler>();
			jugglerClass.InSession = true;
			jugglerClass.Session = this;								
			
			//Enable and add to list.
			juggler.SetActive(true);
			sessionJugglers.Add(juggler);
		}


		public override void EndSession()
		{
			//Iterate back to front, as removal is caused on jugglers in hitting the floor
			//from falling.
			for (int i = sessionJugglers.Count - 1; i >= 0; i--)
			{
				if (sessionJugglers[i].activeInHierarchy)
				{
					// Leaves live jugglers one hit from destruction rather than removing them.
					sessionJugglers[i].GetComponent<Juggler>().MakeOneHitKill();
				}
			}

			sessionActive = false;
			gameObject.SetActive(false);
		}


		public void RemoveJuggler(GameObject juggler)
		{
			sessionJugglers.Remove(juggler);
		}


		private void SetTemplateValues(EnemyTemplate template)
		{
			numberOfJugglers = template.NumberOfInstances;
			duration = template.Duration;
			jugglerDamage = template.Damage;
		}
	}
}
