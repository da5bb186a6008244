/*
 * Tracks the player's stage and wave and decides what enemy comes next, as a lazily created
 * singleton. The setters save stage, wave and the repeat-level flag to PlayerPrefs, but only
 * RecalAll reads them back, so it has to run before they are relied on. NextEnemy advances the
 * wave and stage, recomputes the enemy type through Formulas, and raises events for type changes
 * and relic drops. Prestige resets progress, and a balance change of one artifact recomputes how
 * many waves a stage has.
 */
using System;
using UnityEngine;
using Soomla.Store;
using Alritix.AOM;

namespace Alritix.AOM{
	public class EnemyCore
	{
		public const string PP_STAGE = "PP_STAGE";
		public const string PP_WAVE = "PP_WAVE";
		public const string PP_IS_INFINITY_LOOP = "PP_IS_INFINITY_LOOP";

	
		private int _currentStage;		
		private int _currentWave;		
		private bool isInfinityLoop;
		

		private static EnemyCore instance;
		private EnemyCore(){
			EventManager.OnPrestige 					+= new PrestigeHandler(ResetStage);
			EventManager.OnArtifactVGBalanceChange      += new ArtifactVGBalanceChangeHandler(OnArtifactVGBalanceChange);
		}

		private static readonly float[] BOSS_KILL_CHANCES = { 1f,
			1.4f,
			1.8f,
			2.2f,
			2.6f,
			3f,
			3.4f,
			3.7f,
			4.1f,
			4.5f, 
			4.9f, 
			5.3f, 
			5.7f, 
			6f, 
			6.4f, 
			6.8f, 
			7.2f, 
			7.6f, 
			8f, 
			8.3f, 
			8.7f };

			private static readonly float[] MINI_BOSS_KILL_CHANCES = { 0.2f,
				0.5f,
				0.7f,
				1f,
				1.2f,
				1.4f,
				1.7f,
				1.9f,
				2.1f,
				2.4f,
				2.6f,
				2.9f,
				3.1f,
				3.3f,
				3.6f,
				3.8f,
				4f,
				4.3f,
				4.5f, 
				4.8f, 
				5f 
			};
			
		#region Wave

		int wavePerStage = 10;
		/// <summary>
		/// Each 0.01 of the artifact's effect removes one wave, so 0.02 gives 10 - 2 = 8. For a
		/// balance change, a normal enemy whose wave is now at or past the new count is moved back
		/// to wave 7 in that example, keeping it inside the shorter stage.
		/// </summary>
		void RecalWavePerStage(bool ar025Recal = false){
			wavePerStage = 10 - ((int)(ArtifactAssets.Artifact025.EffectValue * 100));
			if(ar025Recal && Wave >= wavePerStage && CurrentEnemyType != EnemyType.MiniBoss && CurrentEnemyType != EnemyType.BigBoss){
				Wave = wavePerStage - 1; 
			}
		}

		public void RecalAll(){
			// The saved stage is clamped to MaxStage before loading. Fields are assigned directly
			// here, so no save or stat call happens.
			if(PlayerPrefs.GetInt(PP_STAGE, 1) > MaxStage){
				PlayerPrefs.SetInt(PP_STAGE, MaxStage);
			}

			_currentStage 		= PlayerPrefs.GetInt(PP_STAGE, 1);
			_currentWave 		= PlayerPrefs.GetInt(PP_WAVE, 0);
			isInfinityLoop 		= PlayerPrefs.GetInt(PP_IS_INFINITY_LOOP, 0) == 1;
			RecalWavePerStage();
			RecalEnemyType();
		}

		void OnArtifactVGBalanceChange(ArtifactVG vg, int balance){
			if(vg.ItemId.Equals(ArtifactAssets.Artifact025.ItemId)){
				RecalWavePerStage(true);
			}
		}

		private void RecalEnemyType(){
			EnemyType enemyType = Formulas.EnemyTypeForStage(_currentStage, _currentWave, wavePerStage, isInfinityLoop);
			
			if(enemyType != EnemyType.MiniBoss && enemyType != EnemyType.BigBoss && _currentStage > 10){
				// Only non-boss enemies beyond stage 10 can become a treasure chest. The chance in
				// percent is 2 + 2 × (1 + effect), so an effect of 0.5 gives 5.
				float chanceSpawnQuestMonster = 2f + 2f*(1 + (float)ArtifactAssets.Artifact018.EffectValue);
				float chance = UnityEngine.Random.Range(0f, 100f);
				if(chance < chanceSpawnQuestMonster){
					enemyType = EnemyType.TreasureChest;
				}
			}
			
			CurrentEnemyType = enemyType;
		}

		#endregion
		
		public void NextEnemy(bool repeatLevel){

			// Waves count from 0 up to and including wavePerStage, and only the call made at that
			// last wave moves to the next stage. With repeatLevel, or while the loop flag from the
			// previous call is set, stage and wave stay put and only the enemy type is recomputed.
			if(!isInfinityLoop && !repeatLevel){
				if(_currentWave >= wavePerStage){
					if(Stage < MaxStage){
						Stage++;
					}
					else{
						// The end-of-world screen shows once, because the saved flag is set.
						// A new cap from IncreaseMaxStage clears the flag. Wave still wraps to 0, so the
						// last stage repeats.
						if(PlayerPrefs.GetInt("Arrived_EndOfWorld", 0) == 0){
							PlayerPrefs.SetInt("Arrived_EndOfWorld", 1);
							GameManager.instance.ShowEndOfWorld();
						}
					}
					Wave = 0;
				}
				else{
					Wave++;
				}
			}
			IsInfinityLoop = repeatLevel;

			RecalEnemyType();

			// A big boss on stage 80 or later whose number is a multiple of 10, such as 80 or 90,
			// raises the relic-drop event.
			if(_currentEnemyType == EnemyType.BigBoss && _currentStage >= 80 && _currentStage%10 == 0){
				EventManager.EnemyShouldDropRelic();
			}
		}

		public bool ShouldKillHero(int sec){
			// Only seconds 5 through 25 count, matching the 21 entries of each table at index sec
			// - 5. The hero can be killed only past stage 50 with no active guardian shield.
			// Example: a big boss at sec 10 uses index 5, which is 3 percent, and an artifact
			// effect of 0.2 lowers it to 2.4.
			if(sec >= 5 && sec <= 25 && (CurrentEnemyType == EnemyType.MiniBoss || CurrentEnemyType == EnemyType.BigBoss)){
				if(Stage > 50 && DateTime.Now > GameItemCore.Instance.GuardianShieldTime){
					float[] chances = CurrentEnemyType == EnemyType.MiniBoss ? MINI_BOSS_KILL_CHANCES : BOSS_KILL_CHANCES;
					float rolled = UnityEngine.Random.Range(0f, 100f);
					double calculatedChance = chances[sec-5] * (1 - ArtifactAssets.Artifact028.EffectValue);
					return rolled <= calculatedChance;
				}	
			}
			return false;
		}

		public double SpawnEnemy(){
			return Formulas.EnemyHPForWave(_currentStage, _currentWave, wavePerStage, isInfinityLoop, ArtifactAssets.Artifact003.EffectValue);		
		}

		/// <summary>
		/// Only a cloud stage above 0 is applied, and the enemy type is not recomputed here.
		/// </summary>
		public void SyncCloudStageProgress(){
			if(CloudDataManager.singleton.CurrentSaveData.stage > 0){
				Stage = CloudDataManager.singleton.CurrentSaveData.stage;
				Wave = CloudDataManager.singleton.CurrentSaveData.wave;
			}
			
		}
		
		
		/// <summary>
		/// The enemy type is worked out before RecalWavePerStage runs, so it uses the wave count
		/// held at that moment; the setter still raises a change event.
		/// </summary>
		public void ResetStage(){
			Stage = 1;
			Wave = 0;
			isInfinityLoop = false;
			PlayerPrefs.SetInt(PP_IS_INFINITY_LOOP, isInfinityLoop ? 1:0);
			CurrentEnemyType = Formulas.EnemyTypeForStage(_currentStage, _currentWave, wavePerStage, isInfinityLoop);
			RecalWavePerStage();
		}
		

		#region Property
		
		public static EnemyCore Instance
		{
			get
			{
				if (instance == null){
					instance = new EnemyCore();
				}
                return instance;
			}
		}

		private EnemyType _currentEnemyType;
		public EnemyType CurrentEnemyType 
		{
			get {
				return _currentEnemyType;           
			}
			// Raises EnemyTypeChange only when the type differs from the previous one.
			private set {
				EnemyType oldType = _currentEnemyType;
				_currentEnemyType = value;
				
				if(oldType != _currentEnemyType){
					EventManager.EnemyTypeChange(_currentEnemyType);
				}
			}
		}

		public int Stage 
		{
			get {
				return _currentStage;           
			}
			// Every write saves the stage and reports it to the stat manager, including resets to
			// 1.
			set {
				_currentStage = value;
				PlayerPrefs.SetInt(PP_STAGE, _currentStage);
				GamePlayStatManager.Instance.ReachHighestStage(_currentStage);
			}
		}
		
		/// <summary>
		/// The cap is held only in memory. IncreaseMaxStage can set it to any value up to
		/// _systemMaxStage, lower ones included, and it clears the end-of-world flag so that screen
		/// can show again.
		/// </summary>
		private int _systemMaxStage = 2300;
		private int _maxStage = 2000;

		public int MaxStage 
		{
			get {
				return _maxStage;         
			}
		}

		public void IncreaseMaxStage(int lv){
			if (lv <= _systemMaxStage && lv != _maxStage){
				_maxStage = lv;
				PlayerPrefs.SetInt("Arrived_EndOfWorld", 0);
			}
		}

		public int Wave 
		{
			get {
				return _currentWave;         
			}
			private set {
				_currentWave = value;
				PlayerPrefs.SetInt(PP_WAVE, _currentWave);
			}
		}
		
		public int WavePerStage{
			get{ 
				return wavePerStage;
			}
		}

		public bool IsInfinityLoop 
		{
			get {
				return isInfinityLoop;         
			}
			private set {
				isInfinityLoop = value;
				PlayerPrefs.SetInt(PP_IS_INFINITY_LOOP, isInfinityLoop ? 1:0);
			}
		}

		public float BossFightCountDown{
			// A base of 30 lengthened by the artifact's effect: 0.1 gives 33.
			get{ return (float)(30 * (1 + ArtifactAssets.Artifact005.EffectValue)); }        
		}
		
		#endregion
	}
}
