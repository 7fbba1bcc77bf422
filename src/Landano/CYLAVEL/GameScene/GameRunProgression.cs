/*
 * Tracks how far a run has progressed through the micro-games and turns that progress into a
 * difficulty value, stars and telemetry. Initialize loads the slots-per-difficulty count from the
 * run config. OnMicroGameCompleted is then called after each micro-game: it updates the counters
 * that GetDifficulty, DifficultyAsIndex and GetTransitionDurationModifier read, and it records win
 * and loss totals for that game in save data. OnGameOver hands the run's accumulated stars to the
 * progression saver.
 */
using UnityEngine;
using Landano.CYLAVEL.MicroGames;
using System;
using UnityEngine.Rendering;
using Landano.CYLAVEL.Configurations;
using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.GameScene
{
    public class GameRunProgression : MonoBehaviour
    {
        private const float DIFFICULTY_ROUNDING_MARGIN = 0.1f;

        [SerializeField]
        DifficultyCurve m_DifficultyCurve;

        /// <summary>
        /// Successful games needed to clear one difficulty stage; it is the divisor in
        /// GetDifficulty, so Initialize must run before any difficulty is read.
        /// </summary>
        int m_GameSlotsPerDifficulty;

        DateTime m_CurrentDate;
        int m_CurrentGameOfTheDifficultyStage;

        int m_MicroGamesSucceeded;
        int m_NumDifficultiesSucceeded;

        bool m_LastGameWasSuccess;
        bool m_LastGameAdvancedDifficulty;

        int m_GiftsWon;
        int m_StarsEarned;
        int m_StarEarnedInLastMicroGame;

        public int GiftsWon { get { return m_GiftsWon; } }
        public int NumGamesSucceeded { get { return m_MicroGamesSucceeded; } }
        public int NumDifficultiesSucceeded { get { return m_NumDifficultiesSucceeded; } }
        public bool LastGameWasSuccess { get { return m_LastGameWasSuccess; } }
        public bool LastGameAdvancedDifficulty { get { return m_LastGameAdvancedDifficulty; } }
        public int StarsEarned { get { return m_StarsEarned; } }
        public int StarEarnedInLastMicroGame { get { return m_StarEarnedInLastMicroGame; } }

        public int DifficultyAsIndex
        {
            get
            {
                // Scales the curve output by 6 and rounds, e.g. a curve value of 0.45 gives 2.7,
                // which becomes index 3.
                return Mathf.RoundToInt(GetDifficulty() * 6);
            }
        }

        public void Initialize()
        {
            GameRunConfig config = Singleton<ConfigLoader>.Instance.GameRunConfig;

            m_GameSlotsPerDifficulty = config.GameSlotsPerDifficulty;

            m_CurrentGameOfTheDifficultyStage = 0;

            m_MicroGamesSucceeded = 0;

            m_GiftsWon = 0;
        }

        public float GetDifficulty()
        {
            // Whole stages cleared plus the fraction of the current stage, e.g. 5 slots, 1 stage
            // cleared and 2 games into the next gives 1.4 before the curve maps it.
            float difficulty = m_NumDifficultiesSucceeded + ((float)m_CurrentGameOfTheDifficultyStage / m_GameSlotsPerDifficulty);

            // Evaluate time scale to compress time
            difficulty = m_DifficultyCurve.m_Curve.Evaluate(difficulty);

            return difficulty;
        }

        public float GetTransitionDurationModifier()
        {
            return m_DifficultyCurve.m_AnimationDurationModifierCurve.Evaluate(GetDifficulty());
        }

        public void OnMicroGameCompleted(MicroGameData microGameData, bool success)
        {
            m_LastGameWasSuccess = success;

            if(success)
            {
                // Stars are looked up before the counters below change, so they depend on the
                // stage the game was played in.
                m_StarEarnedInLastMicroGame = Singleton<ConfigLoader>.Instance.GameRunConfig.GetNumStars(m_NumDifficultiesSucceeded);

                m_StarsEarned += m_StarEarnedInLastMicroGame;

                m_MicroGamesSucceeded++;
                m_CurrentGameOfTheDifficultyStage++;

                SingletonComponent<ComicBookDataManager>.Instance.OnMicroGameCompleted();

                // With 3 slots, the third success in a stage brings the counter to 3, which wraps
                // it to 0, raises the cleared-stage count and flags the advance.
                if (m_CurrentGameOfTheDifficultyStage >= m_GameSlotsPerDifficulty)
                {
                    m_CurrentGameOfTheDifficultyStage = 0;

                    m_NumDifficultiesSucceeded++;

                    m_LastGameAdvancedDifficulty = true;
                }
                else
                {
                    m_LastGameAdvancedDifficulty = false;
                }
            }
            else
            {
                m_StarEarnedInLastMicroGame = 0;

                m_LastGameAdvancedDifficulty = false;
            }

            // **** Telemetry Stuff:
            string MicroGameID = microGameData.MicroGameID;
            // games_played holds the stored win count; only the counter matching the result is
            // incremented and written back, and the total is the sum of both.
            int games_played = CYLAVELSaveDataHandler.GetTotalWinsForGame(MicroGameID);
            int games_lost = CYLAVELSaveDataHandler.GetTotalLostForGame(MicroGameID);

            if (success)
            {
                games_played += 1;
                CYLAVELSaveDataHandler.SetTotalWinsForGame(MicroGameID, games_played);
            }
            else
            {
                games_lost += 1;
                CYLAVELSaveDataHandler.SetTotalLostForGame(MicroGameID, games_lost);
            }
            int _total_games_played = games_played + games_lost;
            float _duration = TelemetrySharedData.m_LastMicroGameDuration;

            // DifficultyAsIndex is read after the progression update above, so it reports the
            // difficulty for the next game rather than the one just finished.
            global::Telemetry.CompleteMicroGame(MicroGameID,
                                         microGameData.MicroGameUniqueID,
                                         TelemetrySharedData.m_PlayingDifficulty.ToString(),
                                         DifficultyAsIndex.ToString(),
                                         m_StarEarnedInLastMicroGame.ToString(),
                                         success.ToString(),
                                         _duration.ToString(),
                                         _total_games_played.ToString(),
                                         games_played.ToString(),
                                         games_lost.ToString());
            // Clears the shared per-game telemetry after it has been sent, so the next game does
            // not report stale values.
            TelemetrySharedData.ResetMicroGameSharedData();

        }

        public void OnGameOver()
        {
            // Stars are saved only here, at the end of the run; per-game results just add to the
            // running total.
            Singleton<ProgressionSaver>.Instance.AddStars(m_StarsEarned);
        }
    }
}
