/*
 * Runs the enemy wave schedule for a match. Selecting a level builds one runtime record per
 * configured wave. While the manager is active and unpaused, each frame first starts warning
 * animations on spawn points ahead of upcoming spawns, then counts down every active wave's spawn
 * timer and the gap before the next wave; waves overlap because all active records keep ticking.
 * GameManager and LevelsManager events subscribed in OnEnable start, stop and pause it, and the
 * pause paths share one flag and timer. The final wave raises a flag and plays an iTween-driven
 * rotating, fading banner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class SpawnManager : Singleton<SpawnManager>
{
		/// <summary>
		/// The int argument is the index of the wave in m_aoLevelWaves.
		/// </summary>
		public delegate void WaveEvent(int iWave);
		public event WaveEvent OnWaveStarted;
		public event WaveEvent OnWaveFinished;
		public delegate void SkipEvent();
		public event SkipEvent OnSkipEvent;

		public class SpawiningWave
		{
				public LevelsManager.Wave m_oWave;
				/// <summary>
				/// Equals m_aoSpawn.Count once the wave has spawned every entry;
				/// ComputeAnticipateSpawning and NoMoreActiveEnemies test for that value.
				/// </summary>
				public int m_iCurrentSpawn;
				/// <summary>
				/// Counts down in ComputeSpawning. Each entry's m_fTime is its delay after the
				/// previous spawn; for the first entry the delay runs from the wave's start.
				/// </summary>
				public float m_fTimeBeforeNextSpawn;
				public int m_iWaveIndex;
				public int m_iNextSpawnEnemyType;
				public int m_iNextSpawnPoint;
				public bool m_bIsActive;
				public bool m_bContainsLeader;
				public string m_sNextEnemyStage = string.Empty;
		}

		/// <summary>
		/// Created with mk_iMaxSlotNumber slots on the first registration. The pause, stop and
		/// resync loops call into every slot, so every slot is expected to be registered.
		/// </summary>
		private SpawnPoint[] m_aoSpawnPoints;
		private const int mk_iMaxSlotNumber = 10;

		//wave sounds index
		private const int mk_iNormalWaveSound = 0;
		private const int mk_iLeaderWaveSound = 1;

		[SerializeField]
		private List<SpawiningWave> m_aoLevelWaves = new List<SpawiningWave>();
		[SerializeField]
		private float m_fTimeWarningAnimation = 3f;
		[SerializeField]
		private float m_fTimeBeforeFirstWaveToWatchInAdvance = 3f;

		[SerializeField]
		private sGUIImage m_oTimeImage;
		[SerializeField]
		private InGameGUI m_oInGameGUI;
		[SerializeField]
		private InGameTutorial m_oInGameTutorial;

		[SerializeField]
		private GameObject m_oLastWave;
		/// <summary>
		/// Look-ahead window in seconds. A spawn's warning starts on the frame its estimated time
		/// until spawning drops through this value.
		/// </summary>
		[SerializeField]
		private float m_fAnticipationTime;
		[SerializeField]
		private float m_fRotationTime;
		[SerializeField]
		private float m_fFadeInTime;
		[SerializeField]
		private float m_fFadeOutTime;
		[SerializeField]
		private float m_fDelayFadeInTime;
		[SerializeField]
		private float m_fDelayFadeOutTime;
		[SerializeField]
		private iTween.EaseType m_eInRotationTween = iTween.EaseType.linear;
		[SerializeField]
		private iTween.EaseType m_eOutRotationTween = iTween.EaseType.linear;
		[SerializeField]
		private iTween.EaseType m_eFadeInTween = iTween.EaseType.linear;
		[SerializeField]
		private iTween.EaseType m_eFadeOutTween = iTween.EaseType.linear;

		/// <summary>
		/// Index 0 is played for ordinary waves and index 1 for waves with a leader, so at least
		/// two clips are needed.
		/// </summary>
		public AudioClip[] sndArrowAudio;
		private AudioSource m_oWaveAudioSource;

		private TimerUtils m_oTimer;

		public float fTimeWarningAnimation
		{
				get
				{
						return m_fTimeWarningAnimation;
				}
		}

		private bool m_bPaused;
		private bool m_bPausedForTutorial;
		private bool m_bPausedForSkipWaveTutorial;

		private bool m_bSkipTut;
		private bool m_bIsActive;

		private bool m_bFinalWaveFXActive;

		public bool FinalWaveFXActive
		{
				get
				{
						return m_bFinalWaveFXActive;
				}
		}

		/// <summary>
		/// Handle returned by SFXManager.Play for the final-wave sound. -1 means none is playing,
		/// and StopSpawn resets it to -1.
		/// </summary>
		private int m_iSFXFinalWave = -1;

		private bool m_bFinalwWave;

		/// <summary>
		/// Index of the most recently started wave. It is -1 after StartSpawn(0) until the first
		/// wave starts.
		/// </summary>
		private int m_iLatestWave;
		private GameObject m_oLastWaveImage;
		private TimerUtils m_oLastWaveEffectTimer;

		private bool m_bInitialAnticipation;
		/// <summary>
		/// Remaining time before the next wave starts; SkipToNextWave converts it to cash.
		/// </summary>
		private float m_fTimeBeforeNextWave;
		/// <summary>
		/// Length of the final part of the countdown during which the timer image is shown.
		/// </summary>
		private float m_fTotTimeBeforeNextWave;
		/// <summary>
		/// Remaining countdown at or below which the skip button may be shown.
		/// </summary>
		private float m_fTimeBeforeActivateNextButtons;

		public float TimeBeforeNextWave {
			get{ return m_fTimeBeforeNextWave; }
		}

		void Start()
		{
				// Created at runtime. m_oTimer carries the delayed LevelFinished call and is
				// paused together with spawning.
				m_oTimer = gameObject.AddComponent<TimerUtils>();
				m_oLastWaveEffectTimer = gameObject.AddComponent<TimerUtils>();
				m_oWaveAudioSource = gameObject.AddComponent<AudioSource>();
				// The banner's first child is the image that fades in and out.
				m_oLastWaveImage = m_oLastWave.transform.GetChild(0).gameObject;
				m_oLastWave.SetActive(false);
		}

		void OnEnable()
		{
				// The power-up in slot 0 is cast to RewindPowerUp so it hears every wave start.
				RewindPowerUp oRewindPowerUp = Singleton<PowerUpManager>.Instance.GetPowerUp(0).m_oPowerUp as RewindPowerUp;
				OnWaveStarted += oRewindPowerUp.WaveStarted;

				OnWaveStarted += GameManager.Instance.OnWaveStarted;
				// Match start, finish and restart drive StartSpawn and StopSpawn. The three
				// pause/unpause pairs map to increasingly deep pause handlers.
				GameManager.Instance.OnMatchStarted += StartSpawn;
				GameManager.Instance.OnMatchFinished += StopSpawn;
				GameManager.Instance.OnPauseForCircleRotation += Pause;
				GameManager.Instance.OnUnpauseForCircleRotation += UnPause;
				GameManager.Instance.OnTacticalPause += TacticalPause;
				GameManager.Instance.OnTacticalUnpause += TacticalUnPause;
				GameManager.Instance.OnRestartMatch += StopSpawn;

				GameManager.Instance.OnPause += RealPause;
				GameManager.Instance.OnUnpause += RealUnPause;

				LevelsManager.Instance.OnLevelSelected += LevelSelected;
		}

		protected override void OnDisable()
		{
				// Each unsubscribe runs only while that singleton still exists, as reported by
				// IsAvailable.
				if (Singleton<PowerUpManager>.IsAvailable)
				{
						RewindPowerUp oRewindPowerUp = Singleton<PowerUpManager>.Instance.GetPowerUp(0).m_oPowerUp as RewindPowerUp;
						OnWaveStarted -= oRewindPowerUp.WaveStarted;
				}


				if (GameManager.IsAvailable)
				{
						OnWaveStarted -= GameManager.Instance.OnWaveStarted;
						GameManager.Instance.OnMatchStarted -= StartSpawn;
						GameManager.Instance.OnMatchFinished -= StopSpawn;
						GameManager.Instance.OnPauseForCircleRotation -= Pause;
						GameManager.Instance.OnUnpauseForCircleRotation -= UnPause;
						GameManager.Instance.OnTacticalPause -= TacticalPause;
						GameManager.Instance.OnTacticalUnpause -= TacticalUnPause;
						GameManager.Instance.OnPause -= RealPause;
						GameManager.Instance.OnRestartMatch -= StopSpawn;
						GameManager.Instance.OnUnpause -= RealUnPause;
				}

				if (LevelsManager.IsAvailable)
				{
						LevelsManager.Instance.OnLevelSelected -= LevelSelected;
				}

				base.OnDisable();

		}

		/// <summary>
		/// iID must lie in 0..mk_iMaxSlotNumber-1. Later spawn entries refer to points by this id.
		/// </summary>
		public void RegisterSpawnPoint(SpawnPoint oPoint, int iID)
		{
				if (m_aoSpawnPoints == null)
				{
						m_aoSpawnPoints = new SpawnPoint[mk_iMaxSlotNumber];
				}
				m_aoSpawnPoints[iID] = oPoint;
		}

		/// <summary>
		/// Per-frame core. At most one spawn per active wave happens each frame, and any overshoot
		/// below zero is dropped, because SpawnNext loads the next entry's full delay. An entry
		/// with delay 0 therefore spawns on the following frame.
		/// </summary>
		private void ComputeSpawning()
		{
				for (int i = 0; i < m_aoLevelWaves.Count; i++)
				{
						if (m_aoLevelWaves[i].m_bIsActive)
						{
								m_aoLevelWaves[i].m_fTimeBeforeNextSpawn -= Time.deltaTime;
								if (m_aoLevelWaves[i].m_fTimeBeforeNextSpawn <= 0)
								{
										m_aoLevelWaves[i] = SpawnNext(m_aoLevelWaves[i]);
								}
						}
				}
				//START WAVE
				if (m_iLatestWave < (m_aoLevelWaves.Count - 1))
				{
						// The countdown only runs while a later wave exists.
						m_fTimeBeforeNextWave -= Time.deltaTime;
						// The skip button appears once the countdown reaches the threshold and no
						// tutorial is running. On level 1 it also needs m_bSkipTut, which is set
						// after the skip tutorial was completed by skipping. Level 0 never shows
						// it here.
						if(m_fTimeBeforeNextWave <= m_fTimeBeforeActivateNextButtons){
							if(!m_oInGameGUI.SkipIsActive && m_oInGameTutorial.State == InGameTutorial.eTutorialState.NONE && LevelsManager.Instance.GetCurrentLevel()==1 && m_bSkipTut){
								m_oInGameGUI.ShowSkip();
							}
							else if(!m_oInGameGUI.SkipIsActive && m_oInGameTutorial.State == InGameTutorial.eTutorialState.NONE && LevelsManager.Instance.GetCurrentLevel()>1){
								m_oInGameGUI.ShowSkip();
							}
							if (m_fTimeBeforeNextWave <= 0)
							{
									StartNextWave();
							}
						}
				}
				// Cutoff maps remaining/window onto 0.25..1. Example: window 5 s and 2.5 s
				// remaining gives 0.5*0.75+0.25 = 0.625. A zero window makes InverseLerp return 0,
				// so the cutoff is 0.25.
				if (m_fTotTimeBeforeNextWave >= m_fTimeBeforeNextWave 
					&& (m_iLatestWave + 1 ) < m_aoLevelWaves.Count)
				{
						if(!m_oTimeImage.gameObject.activeInHierarchy){
							m_oTimeImage.gameObject.SetActive(true);
						}

						m_oTimeImage.GetComponent<Renderer>().material.SetFloat("_Cutoff", Mathf.InverseLerp(0, m_fTotTimeBeforeNextWave, m_fTimeBeforeNextWave) * 0.75f + 0.25f);

				}
				else if(m_oTimeImage.gameObject.activeInHierarchy)
				{
					m_oTimeImage.gameObject.SetActive(false);
				}
		}

		void Update()
		{
				// Anticipation runs before spawning, so its estimates use this frame's timers
				// before they are decremented.
				if (m_bIsActive && !m_bPaused && !m_bPausedForTutorial)
				{
						ComputeAnticipateSpawning();
						ComputeSpawning();
				}
		}

		/*
		 * Find enemies that shouldn't spawn a sign when appearing
		 */
		private bool EnemySpawnAnimAllowed(int iEnemyType)
		{
				// Returns false for the six enemy types resolved through GetEnemyID here. Those
				// spawn without a warning animation.
				if (iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(12)
						|| iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(24)
						|| iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(15)
						|| iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(25)
						|| iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(22)
						|| iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(8)
						)
				{
						return false;
				}
				return true;
		}

		/// <summary>
		/// Called after a skip. The per-frame crossing test would never fire for spawns already
		/// inside the window, so all warnings are cut and restarted for the newly started wave.
		/// Example: delays 1, 2, 3 with a 4 s window give cumulative 1, 3, 6, so the first two
		/// entries are warned.
		/// </summary>
		private void ResynchronizeAnticipation()
		{
				float fTime = 0;
				int iWave = m_iLatestWave;

				for (int i = 0; i < m_aoSpawnPoints.Length; i++)
				{
						//stops animation immediatly
						m_aoSpawnPoints[i].StopImmediatly();
				}

				// m_iLatestWave is the wave StartNextWave has just started.
				for (int i = 0; i < m_aoLevelWaves[iWave].m_oWave.m_aoSpawn.Count && fTime <= m_fAnticipationTime; i++)
				{
						fTime += m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[i].m_fTime;
						if (fTime <= m_fAnticipationTime)
						{
								if (EnemySpawnAnimAllowed(m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[i].m_iEnemyType))
								{
										// For the enemy type from GetEnemyID(20), the last
										// StartSpawnAnimation argument is true.
										if (m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[i].m_iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(20))
										{
												m_aoSpawnPoints[m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[i].m_iPoint].StartSpawnAnimation(Singleton<SpawnManager>.Instance.fTimeWarningAnimation, true, m_aoLevelWaves[iWave].m_bContainsLeader, true);
										}
										else
										{
												m_aoSpawnPoints[m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[i].m_iPoint].StartSpawnAnimation(Singleton<SpawnManager>.Instance.fTimeWarningAnimation, true, m_aoLevelWaves[iWave].m_bContainsLeader, false);
										}
								}
								// Entries that follow with zero delay spawn at the same moment, so
								// they are warned along with this one.
								if ((i + 1) < m_aoLevelWaves[iWave].m_oWave.m_aoSpawn.Count)
								{
										int iNextI = i + 1;
										float fNextT = m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_fTime;
										// 999 acts as a non-zero delay that ends the walk when no
										// further entry is read.
										while (fNextT == 0)
										{
												if (EnemySpawnAnimAllowed(m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_iEnemyType))
												{
														if (m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(20))
														{
																m_aoSpawnPoints[m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_iPoint].StartSpawnAnimation(Singleton<SpawnManager>.Instance.fTimeWarningAnimation, true, m_aoLevelWaves[iWave].m_bContainsLeader, true);
														}
														else
														{
																m_aoSpawnPoints[m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_iPoint].StartSpawnAnimation(Singleton<SpawnManager>.Instance.fTimeWarningAnimation, true, m_aoLevelWaves[iWave].m_bContainsLeader, false);
														}
												}
												iNextI++;
												if ((iNextI + 1) < m_aoLevelWaves[iWave].m_oWave.m_aoSpawn.Count)
												{
														fNextT = m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_fTime;
												}
												else
												{
														fNextT = 999f;
												}
										}
								}
						}
				}
		}

		/// <summary>
		/// Has two modes. On the first frame of a match it warns the early entries of wave 0 once.
		/// After that, every frame it walks upcoming entries, accumulating the estimated time until
		/// each spawns, and warns an entry on the frame that estimate falls through
		/// m_fAnticipationTime.
		/// </summary>
		private void ComputeAnticipateSpawning()
		{
				//gestisce qui il post time del giro
				if (m_bInitialAnticipation)
				{
						// Warning duration covers the remaining countdown plus the cumulative
						// delay plus the warning time. Example: 10 + 1 + 3 gives 14 s.
						float fTime = 0;

						for (int i = 0; i < m_aoLevelWaves[0].m_oWave.m_aoSpawn.Count && fTime <= m_fTimeBeforeFirstWaveToWatchInAdvance; i++)
						{
								fTime += m_aoLevelWaves[0].m_oWave.m_aoSpawn[i].m_fTime;
								if (fTime <= m_fTimeBeforeFirstWaveToWatchInAdvance)
								{
										float fCloseTime = 0f;
										fCloseTime += m_fTimeBeforeNextWave;
										fCloseTime += fTime;
										fCloseTime += m_fTimeWarningAnimation;

										if (EnemySpawnAnimAllowed(m_aoLevelWaves[0].m_oWave.m_aoSpawn[i].m_iEnemyType))
										{
												if (m_aoLevelWaves[0].m_oWave.m_aoSpawn[i].m_iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(20))
												{
														m_aoSpawnPoints[m_aoLevelWaves[0].m_oWave.m_aoSpawn[i].m_iPoint].StartSpawnAnimation(fCloseTime, true, false, true);
												}
												else
												{
														m_aoSpawnPoints[m_aoLevelWaves[0].m_oWave.m_aoSpawn[i].m_iPoint].StartSpawnAnimation(fCloseTime, true, false, false);
												}
										}
								}
						}
						// Cleared so the initial look-ahead runs only once per match start.
						m_bInitialAnticipation = false;
				}
				else
				{
						float fTime = 0;
						int iWave = m_iLatestWave;
						// True when the current wave still has pending spawns. The first step then
						// uses its live m_fTimeBeforeNextSpawn instead of the configured delay.
						bool bOn = false; //per sapere quando è tagliata
						//prima fase on
						if (m_iLatestWave == -1)
						{
								// Before the first wave, or once the current wave has spawned
								// everything, the look-ahead begins at the next wave, offset by
								// the wave countdown.
								fTime += m_fTimeBeforeNextWave;
								iWave++;

						}
						else
						{
								if (m_aoLevelWaves[iWave].m_iCurrentSpawn == m_aoLevelWaves[iWave].m_oWave.m_aoSpawn.Count)
								{
										fTime += m_fTimeBeforeNextWave;
										iWave++;
								}
								else
								{
										bOn = true;
								}
						}

						// Nothing to anticipate past the last wave.
						if (iWave < m_aoLevelWaves.Count)
						{
								for (int i = m_aoLevelWaves[iWave].m_iCurrentSpawn; i < m_aoLevelWaves[iWave].m_oWave.m_aoSpawn.Count && fTime <= m_fAnticipationTime; i++)
								{
										if (bOn && i == m_aoLevelWaves[iWave].m_iCurrentSpawn)
										{
												fTime += m_aoLevelWaves[iWave].m_fTimeBeforeNextSpawn;
												bOn = false;
										}
										else
										{
												fTime += m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[i].m_fTime;
										}
										// Fires only on the crossing frame. The estimate is above
										// the window now and would be inside it after one more
										// deltaTime. Example: window 4 s and deltaTime 0.02 fire
										// at an estimate of 4.01.
										if (fTime > m_fAnticipationTime && (fTime - Time.deltaTime <= m_fAnticipationTime))
										{

												if (EnemySpawnAnimAllowed(m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[i].m_iEnemyType))
												{
														if (m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[i].m_iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(20))
														{
																m_aoSpawnPoints[m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[i].m_iPoint].StartSpawnAnimation(Singleton<SpawnManager>.Instance.fTimeWarningAnimation, false, m_aoLevelWaves[iWave].m_bContainsLeader, true);
														}
														else
														{
																m_aoSpawnPoints[m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[i].m_iPoint].StartSpawnAnimation(Singleton<SpawnManager>.Instance.fTimeWarningAnimation, false, m_aoLevelWaves[iWave].m_bContainsLeader, false);
														}
												}
												if ((i + 1) < m_aoLevelWaves[iWave].m_oWave.m_aoSpawn.Count)
												{
														int iNextI = i + 1;
														float fNextT = m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_fTime;
														while (fNextT == 0)
														{
																if (EnemySpawnAnimAllowed(m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_iEnemyType))
																{
																		if (m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_iEnemyType == Singleton<EnemyManager>.Instance.GetEnemyID(20))
																		{
																				m_aoSpawnPoints[m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_iPoint].StartSpawnAnimation(Singleton<SpawnManager>.Instance.fTimeWarningAnimation, false, m_aoLevelWaves[iWave].m_bContainsLeader, true);
																		}
																		else
																		{
																				m_aoSpawnPoints[m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_iPoint].StartSpawnAnimation(Singleton<SpawnManager>.Instance.fTimeWarningAnimation, false, m_aoLevelWaves[iWave].m_bContainsLeader, false);
																		}
																}
																iNextI++;
																if ((iNextI + 1) < m_aoLevelWaves[iWave].m_oWave.m_aoSpawn.Count)
																{
																		fNextT = m_aoLevelWaves[iWave].m_oWave.m_aoSpawn[iNextI].m_fTime;
																}
																else
																{
																		fNextT = 999f;
																}
														}
												}
										}
										// On level 0, after the upgrade tutorial is finished, the
										// look-ahead stays within the current wave.
										if (LevelsManager.Instance.GetCurrentLevel() > 0 ||
												(LevelsManager.Instance.GetCurrentLevel() == 0 && !m_oInGameTutorial.bUpgradeTutorialFinished))
										{
												//questo è un di piu
												if (i == m_aoLevelWaves[iWave].m_oWave.m_aoSpawn.Count - 1
													&& (iWave + 1) < m_aoLevelWaves.Count)
												{
														// Carries the walk into the next wave, adding its
														// m_fInitTime as the gap. i is set one below that
														// wave's cursor so the loop's i++ lands on it.
														fTime += m_aoLevelWaves[iWave].m_oWave.m_fInitTime;
														iWave++;
														i = m_aoLevelWaves[iWave].m_iCurrentSpawn - 1;
												}
										}
								}
						}
				}
		}

		/// <summary>
		/// If a tactical pause is already active, Pause has already run; the flag alone halts
		/// Update and blocks UnPause.
		/// </summary>
		public void PauseForTutorial()
		{
				m_bPausedForTutorial = true;
				if (!GameManager.Instance.IsInTacticalPause())
				{
						Pause();
				}
		}

		/// <summary>
		/// Resumes only when no tactical pause holds; UnPause itself also requires m_bPaused.
		/// </summary>
		public void UnPauseForTutorial()
		{
				m_bPausedForTutorial = false;
				if (!GameManager.Instance.IsInTacticalPause())
				{
						UnPause();
				}
		}

		/// <summary>
		/// Deepest pause. It freezes the spawn points, then falls through TacticalPause (tweens and
		/// final-wave sound) to Pause. RealUnPause mirrors this order.
		/// </summary>
		public void RealPause()
		{
				for (int i = 0; i < m_aoSpawnPoints.Length; i++)
				{
						m_aoSpawnPoints[i].StopForPause();
				}
				TacticalPause();
		}

		public void TacticalPause()
		{
				iTween.Pause(m_oLastWave);
				iTween.Pause(m_oLastWaveImage);

				if (m_iSFXFinalWave != -1)
				{
						Singleton<SFXManager>.Instance.Pause(SFXEnum.FINAL_WAVE, m_iSFXFinalWave);
				}
				Pause();
		}

		public void Pause()
		{
				// If the game pauses during the skip-wave tutorial, the tutorial is paused too and
				// remembered so UnPause can resume it.
				if (GameManager.Instance.IsPaused() && InGameTutorial.Instance.State == InGameTutorial.eTutorialState.SKIP_WAVE)
				{
					InGameTutorial.Instance.Pause();
					m_bPausedForSkipWaveTutorial = true;
				}
				
				// m_bPaused makes repeated calls from the different pause paths harmless.
				if (!m_bPaused)
				{
						m_oTimer.Pause();
						m_bPaused = true;
						for (int i = 0; i < m_aoSpawnPoints.Length; i++)
						{
								m_aoSpawnPoints[i].PauseAnimation();
						}

				}
		}

		public void TacticalUnPause()
		{
				iTween.Resume(m_oLastWave);
				iTween.Resume(m_oLastWaveImage);

		
				if (m_iSFXFinalWave != -1)
				{
						Singleton<SFXManager>.Instance.Unpause(SFXEnum.FINAL_WAVE, m_iSFXFinalWave);
				}
				UnPause();
		}

		public void RealUnPause()
		{
				for (int i = 0; i < m_aoSpawnPoints.Length; i++)
				{
						m_aoSpawnPoints[i].ResumeAfterPause();
				}
				TacticalUnPause();
		}

		public void UnPause()
		{
				if (m_bPausedForSkipWaveTutorial)
				{
					InGameTutorial.Instance.UnPause();
					m_bPausedForSkipWaveTutorial = false;
				}

				// Stays paused while the tutorial pause is held.
				if (m_bPaused && !m_bPausedForTutorial)
				{
						m_oTimer.UnPause();
						m_bPaused = false;
						for (int i = 0; i < m_aoSpawnPoints.Length; i++)
						{
								m_aoSpawnPoints[i].RestoreAnimation();
						}
				}
		}

		/// <summary>
		/// Rebuilds the wave list by requesting GetWave(0), GetWave(1) and so on until one returns
		/// null, so m_iWaveIndex equals the list position.
		/// </summary>
		public void LevelSelected()
		{
				m_oTimeImage.gameObject.SetActive(true);
				m_aoLevelWaves.Clear();
				int j = 0;
				LevelsManager.Wave oWave = LevelsManager.Instance.GetWave(j);
				while (oWave != null)
				{
						SpawiningWave oSpawnWave = new SpawiningWave();
						oSpawnWave.m_oWave = oWave;
						oSpawnWave.m_iCurrentSpawn = 0;
						oSpawnWave.m_iWaveIndex = j;
						oSpawnWave.m_bIsActive = false;
						oSpawnWave.m_bContainsLeader = CheckForLeaderInWave(oWave);

						m_aoLevelWaves.Add(oSpawnWave);
						j++;
						oWave = LevelsManager.Instance.GetWave(j);
				}
		}

		/// <summary>
		/// A wave counts as containing a leader if any entry's enemy type is one of the three
		/// listed values. The result selects the warning style and the wave sound.
		/// </summary>
		private bool CheckForLeaderInWave(LevelsManager.Wave oWave)
		{
				for (int i = 0; i < oWave.m_aoSpawn.Count; i++)
				{
						if (oWave.m_aoSpawn[i].m_iEnemyType == 19 ||
								oWave.m_aoSpawn[i].m_iEnemyType == 20 ||
								oWave.m_aoSpawn[i].m_iEnemyType == 21)
						{
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// Linear scan for the nearest point; on ties the lower index is kept.
		/// </summary>
		public SpawnPoint CloserSpawnPoint(GameObject obj)
		{
				float fDist = 0;
				int iIndex = 0;
				for (int i = 0; i < m_aoSpawnPoints.Length; i++)
				{
						float fNewDist = Vector3.Distance(obj.transform.position, m_aoSpawnPoints[i].transform.position);
						//best match
						if (i == 0)
						{
								fDist = fNewDist;
								iIndex = 0;
						}
						else
						{
								if (fNewDist < fDist)
								{
										fDist = fNewDist;
										iIndex = i;
								}
						}
				}
				return m_aoSpawnPoints[iIndex];
		}

		/// <summary>
		/// Match-start entry. It clears the final-wave flag, arms the one-time initial look-ahead
		/// and begins from wave 0.
		/// </summary>
		private void StartSpawn()
		{
				m_bFinalwWave = false;
				m_bInitialAnticipation = true;
				StartSpawn(0);
		}

		/// <summary>
		/// Sets m_iLatestWave to iWave-1 so the next StartNextWave starts iWave. For wave 0 all
		/// three countdown fields get the first wave's m_fTimeBeforeStart, so the skip threshold is
		/// met at once. For any other wave the countdown is 0 and the wave starts on the next
		/// frame.
		/// </summary>
		public void StartSpawn(int iWave)
		{
				
				m_bIsActive = true;
				m_bPaused = false;

				m_iLatestWave = iWave - 1;
				m_fTimeBeforeActivateNextButtons = m_fTotTimeBeforeNextWave = m_fTimeBeforeNextWave = ((m_iLatestWave == -1) ? m_aoLevelWaves[0].m_oWave.m_fTimeBeforeStart : 0f);

				m_oTimeImage.gameObject.SetActive(false);

				m_oInGameGUI.HideSkipImmediatly();
		}

		/// <summary>
		/// Stops tweens, sound and warnings. Discarding m_oTimer also cancels a pending
		/// LevelFinished call.
		/// </summary>
		public void StopSpawn()
		{
				iTween.Stop(m_oLastWave);
				iTween.Stop(m_oLastWave.transform.GetChild(0).gameObject);
				if (m_iSFXFinalWave != -1)
				{
						Singleton<SFXManager>.Instance.Stop(SFXEnum.FINAL_WAVE, m_iSFXFinalWave, true);
						m_iSFXFinalWave = -1;
				}
				m_oLastWave.SetActive(false);

				m_bIsActive = false;

				for (int i = 0; i < m_aoSpawnPoints.Length; i++)
				{
						m_aoSpawnPoints[i].StopImmediatly();
				}

				m_oTimer.Discard();

				m_bSkipTut = false;
				m_bFinalwWave = false;
		}

		/// <summary>
		/// Acts only once the last wave has consumed all its entries. Clearing m_bIsActive prevents
		/// a repeat, and LevelFinished runs 1 s later through the pausable timer.
		/// </summary>
		public void NoMoreActiveEnemies()
		{
				if (m_bIsActive && m_aoLevelWaves[m_aoLevelWaves.Count - 1].m_iCurrentSpawn >= m_aoLevelWaves[m_aoLevelWaves.Count - 1].m_oWave.m_aoSpawn.Count)
				{
						m_bIsActive = false;
						m_oTimer.Start(1f, GameManager.Instance.LevelFinished, true);
				}
		}

		/// <summary>
		/// Ignored when 0.1 s or less remains. The cast binds before the multiply, so 4.7 s at 10
		/// per second pays 40. Before the first wave no cash is paid and the intro music stops
		/// instead.
		/// </summary>
		public void SkipToNextWave()
		{
				if(m_fTimeBeforeNextWave <= 0.1f){
					return;
				}
				if (m_iLatestWave != -1)
				{
						/*
						 * Cashing our of skip wave
						 */
						int ExtraCash = (int)m_fTimeBeforeNextWave * LevelsManager.Instance.GetMoneyPerSecondForSkip();
						Singleton<StoreManager>.Instance.m_oInMatchStore.EarnMoney(ExtraCash);

						/*
						 * Skip wave tutorial
						 */
						if (InGameTutorial.Instance.State == InGameTutorial.eTutorialState.SKIP_WAVE)
						{
							// Lets the skip button appear on level 1 from now on.
							m_bSkipTut = true;
							InGameTutorial.Instance.StopSkipTutorial();
						}
				}
				else
				{

						LevelsManager.Instance.StopIntroMusic();
				}
				
				if (OnSkipEvent != null)
				{
						OnSkipEvent();
				}
				
				StartNextWave();
				ResynchronizeAnticipation();
		}

		public SpawnPoint GetSpawnPoint(int iPoint)
		{
				// Indices at or beyond the array length return null.
				if (iPoint < m_aoSpawnPoints.Length)
				{
						return m_aoSpawnPoints[iPoint];
				}
				return null;
		}

		public int GetWaveCount()
		{
				return m_aoLevelWaves.Count;
		}

		public int GetLastWave()
		{
				return m_iLatestWave;
		}

		public bool IsLastWave()
		{
				// True once the last wave has started.
				return m_iLatestWave == m_aoLevelWaves.Count - 1;
		}

		/// <summary>
		/// Advances to the next wave. The countdown becomes the following wave's
		/// m_fTimeBeforeStart, and both the timer window and the skip threshold are half of it.
		/// Example: 20 s shows the image and the skip button at 10 s remaining.
		/// </summary>
		private void StartNextWave()
		{
				if(!m_bIsActive){
					return;
				}
				m_iLatestWave++;
				if (m_iLatestWave < m_aoLevelWaves.Count)
				{
						StartWave();
						if (m_iLatestWave + 1 < m_aoLevelWaves.Count)
						{
								m_fTimeBeforeNextWave = m_aoLevelWaves[m_iLatestWave + 1].m_oWave.m_fTimeBeforeStart;
								m_fTotTimeBeforeNextWave = m_fTimeBeforeNextWave/2f;
								m_fTimeBeforeActivateNextButtons = m_fTimeBeforeNextWave/2f;
								// With the halved window this holds only for a gap of zero or
								// less. Otherwise the image stays hidden until ComputeSpawning
								// reaches the window.
								if (m_fTotTimeBeforeNextWave >= m_fTimeBeforeNextWave)
								{
										if (!m_oTimeImage.gameObject.activeInHierarchy)
										{
												m_oTimeImage.gameObject.SetActive(true);
										}

										m_oTimeImage.GetComponent<Renderer>().material.SetFloat("_Cutoff", Mathf.InverseLerp(0, m_fTotTimeBeforeNextWave, m_fTimeBeforeNextWave) * 0.75f + 0.25f);

								}
								else if (m_oTimeImage.gameObject.activeInHierarchy)
								{
										m_oTimeImage.gameObject.SetActive(false);
								}
						}
						else
						{
								// Last wave. The flag is raised and LevelsManager is notified; the
								// banner plays on every level except 0.
								m_bFinalwWave = true;
								m_oTimeImage.gameObject.SetActive(false);
								LevelsManager.Instance.FinalWaveStarted();
								if (LevelsManager.Instance.GetCurrentLevel() != 0)
								{
										StartFinalWaveAnimation();
								}
						}

						m_oInGameGUI.HideSkip();
				}
		}

		/// <summary>
		/// First phase: the banner rotates from 360 to 180 over m_fRotationTime, ignoring time
		/// scale, while the image fades in after a delay. On completion ContinueLastWaveRotation
		/// runs the second phase. iTween finds callbacks by name on this gameObject, so renaming
		/// them breaks the chain.
		/// </summary>
		public void StartFinalWaveAnimation()
		{
				m_oLastWave.transform.rotation = Quaternion.Euler(0, 0, 0);
				m_oLastWave.SetActive(true);
				m_bFinalWaveFXActive = true;
				m_iSFXFinalWave = Singleton<SFXManager>.Instance.Play(SFXEnum.FINAL_WAVE, false);
				// Starts the image fully transparent so it stays hidden during the fade-in delay.
				UpdateFadeOut(0f);
				iTween.ValueTo(m_oLastWave, iTween.Hash(
						"time", m_fRotationTime,
						"from", 360f,
						"to", 180f,
						"ignoretimescale", true,
						"easetype", m_eInRotationTween,
						"onupdate", "UpdateLastWaveRotation",
						"onupdatetarget", gameObject,
						"oncomplete", "ContinueLastWaveRotation",
						"oncompletetarget", gameObject
						));
				iTween.ValueTo(m_oLastWaveImage, iTween.Hash(
						"time", m_fFadeInTime,
						"ignoretimescale", true,
						"easetype", m_eFadeInTween,
						"delay", m_fDelayFadeInTime,
						"from", 0f,
						"to", 1f,
						"onupdate", "UpdateFadeOut",
						"onupdatetarget", gameObject
						));
		}

		/// <summary>
		/// Shared by the fade-in and fade-out tweens; only the material alpha changes.
		/// </summary>
		protected void UpdateFadeOut(float fAlpha)
		{
				Renderer rRenderer = m_oLastWaveImage.GetComponent<Renderer>();
				Color oCol = rRenderer.material.color;
				oCol.a = fAlpha;
				rRenderer.material.color = oCol;
		}

		private void UpdateLastWaveRotation(float fZRot)
		{
				m_oLastWave.transform.rotation = Quaternion.Euler(0, 0, fZRot);
		}

		/// <summary>
		/// Second phase: rotates from 180 to 0 and fades the image out. When the rotation
		/// completes, DeactivateLastWave clears the effect flag. Unlike the first phase, these
		/// tweens do not set ignoretimescale.
		/// </summary>
		private void ContinueLastWaveRotation()
		{
				m_oLastWave.transform.rotation = Quaternion.Euler(0, 0, 180);
				iTween.ValueTo(m_oLastWave, iTween.Hash(
						"time", m_fRotationTime,
						"from", 180f,
						"to", 0f,
						"easetype", m_eOutRotationTween,
						"onupdate", "UpdateLastWaveRotation",
						"onupdatetarget", gameObject,
						"oncomplete", "DeactivateLastWave",
						"oncompletetarget", gameObject
						));
				iTween.ValueTo(m_oLastWaveImage, iTween.Hash(
						"time", m_fFadeOutTime,
						"easetype", m_eFadeOutTween,
						"delay", m_fDelayFadeOutTime,
						"from", 1f,
						"to", 0f,
						"onupdate", "UpdateFadeOut",
						"onupdatetarget", gameObject
						));
		}

		/// <summary>
		/// Schedules DeactivateLastWave through the dedicated timer with zero delay.
		/// </summary>
		private void LastWaveEffectFinished()
		{
				m_oLastWaveEffectTimer.Start(0, DeactivateLastWave);
		}

		private void DeactivateLastWave()
		{
				m_bFinalWaveFXActive = false;
				m_oLastWave.SetActive(false);
		}

		/// <summary>
		/// Resets the cursor and caches entry 0, so each wave needs at least one entry. It then
		/// notifies OnWaveStarted listeners (GameManager and the rewind power-up) and plays the
		/// wave sound.
		/// </summary>
		private void StartWave()
		{
				if (!m_bIsActive)
				{
						return;
				}

				m_aoLevelWaves[m_iLatestWave].m_iCurrentSpawn = 0;
				m_aoLevelWaves[m_iLatestWave].m_iNextSpawnEnemyType = m_aoLevelWaves[m_iLatestWave].m_oWave.m_aoSpawn[0].m_iEnemyType;
				m_aoLevelWaves[m_iLatestWave].m_iNextSpawnPoint = m_aoLevelWaves[m_iLatestWave].m_oWave.m_aoSpawn[0].m_iPoint;
				m_aoLevelWaves[m_iLatestWave].m_sNextEnemyStage = m_aoLevelWaves[m_iLatestWave].m_oWave.m_aoSpawn[0].m_sEnemyStage;
				m_aoLevelWaves[m_iLatestWave].m_fTimeBeforeNextSpawn = m_aoLevelWaves[m_iLatestWave].m_oWave.m_aoSpawn[0].m_fTime;
				m_aoLevelWaves[m_iLatestWave].m_bIsActive = true;

				//anticipo sonoro
				if (OnWaveStarted != null)
				{
						OnWaveStarted(m_iLatestWave);
				}

				//wave sound
				PlayWaveSound(m_aoLevelWaves[m_iLatestWave].m_bContainsLeader);
		}

		public bool IsFinalWave
		{
				get
				{
						return m_bFinalwWave;
				}
		}

		/// <summary>
		/// Sets the spawn-point index on EnemyManager before spawning. An enemy type not yet
		/// unlocked is unlocked and announced once. The method then advances the cursor and loads
		/// the next entry, or deactivates the wave and raises OnWaveFinished. It returns the same
		/// record.
		/// </summary>
		private SpawiningWave SpawnNext(SpawiningWave oSpawnWave)
		{
				if (!m_bIsActive)
				{
						return oSpawnWave;
				}

				Singleton<EnemyManager>.Instance.SetNextSpawnPointIndex(oSpawnWave.m_iNextSpawnPoint);

				Singleton<EnemyManager>.Instance.SpawnEnemyOnPoint(m_aoSpawnPoints[oSpawnWave.m_iNextSpawnPoint],
						oSpawnWave.m_iNextSpawnEnemyType,
						oSpawnWave.m_sNextEnemyStage,
						oSpawnWave.m_iWaveIndex);

				if (!Singleton<EnemyManager>.Instance.IsEnemyUnlocked(oSpawnWave.m_iNextSpawnEnemyType))
				{
						Singleton<EnemyManager>.Instance.UnlockEnemy(oSpawnWave.m_iNextSpawnEnemyType);
						m_oInGameGUI.ShowNewEnemyButton(oSpawnWave.m_iNextSpawnEnemyType);
				}

				oSpawnWave.m_iCurrentSpawn++;

				if (oSpawnWave.m_iCurrentSpawn < oSpawnWave.m_oWave.m_aoSpawn.Count)
				{
						oSpawnWave.m_fTimeBeforeNextSpawn = oSpawnWave.m_oWave.m_aoSpawn[oSpawnWave.m_iCurrentSpawn].m_fTime;
						oSpawnWave.m_iNextSpawnEnemyType = oSpawnWave.m_oWave.m_aoSpawn[oSpawnWave.m_iCurrentSpawn].m_iEnemyType;
						oSpawnWave.m_iNextSpawnPoint = oSpawnWave.m_oWave.m_aoSpawn[oSpawnWave.m_iCurrentSpawn].m_iPoint;
						oSpawnWave.m_sNextEnemyStage = oSpawnWave.m_oWave.m_aoSpawn[oSpawnWave.m_iCurrentSpawn].m_sEnemyStage;

				}
				else
				{
						oSpawnWave.m_bIsActive = false;
						if (OnWaveFinished != null)
						{
								OnWaveFinished(oSpawnWave.m_iWaveIndex);
						}
				}

				return oSpawnWave;
		}

		/// <summary>
		/// Leader waves use the second clip; all others use the first.
		/// </summary>
		public void PlayWaveSound(bool bContainsLeader)
		{
				if (bContainsLeader)
				{
						Singleton<SoundManager>.Instance.PlaySound(m_oWaveAudioSource, sndArrowAudio[1]);
				}
				else
				{
						Singleton<SoundManager>.Instance.PlaySound(m_oWaveAudioSource, sndArrowAudio[0]);
				}
		}

}
