/*
 * Extends the puzzle micro-game context by colouring an optional background mesh from the visual
 * when the game is initialized, and drops that reference on release.
 */
using System;
using Landano.CYLAVEL.Debug;
using Landano.CYLAVEL.GameScene;
using Landano.Utilities;
using TelraTia.SeededRandom;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class AnimalFeedingContext : PuzzleMicroGameContext
    {
        private const string BACKGROUND_MESH_KEY = "Background";
        [SerializeField] protected MeshColorSetter m_BackgroundMeshSetter;
        
        private MeshFilter m_BackgroundColoredMesh;
        
        public override void Initialize(string microGameID, int difficulty, float transitionDurationModifier, Action<bool> onMicroGameResult, Action<bool> onMicroGameComplete,
            TelraTia.SeededRandom.Random random, TimerVisual timerVisual, GameObject minigameVisual, WinFailVisual winFailVisual, HandHintManager handHint, DebugDashboard inGameDashboard = null)
        {
            base.Initialize(microGameID, difficulty, transitionDurationModifier, onMicroGameResult, onMicroGameComplete, random, timerVisual, minigameVisual, winFailVisual, handHint, inGameDashboard);
            // The lookup runs after base.Initialize, so m_MicroGameVisual is available; a visual
            // without a "Background" mesh leaves the setter untouched.
            m_BackgroundColoredMesh = m_MicroGameVisual.GetAsset<MeshFilter>(BACKGROUND_MESH_KEY);
            if (m_BackgroundColoredMesh != null)
            {
                m_BackgroundMeshSetter.Set(m_BackgroundColoredMesh);
            }
        }

        public override void ReleaseMicroGame()
        {
            // The mesh reference is dropped before the base release runs.
            m_BackgroundColoredMesh = null;
            
            base.ReleaseMicroGame();
        }
    }
}
