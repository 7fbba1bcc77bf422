/*
 * Builds each drag micro game's prefabs by hand, under the names their controllers look up, then
 * plays it through the base class: Play hands over the context, Drag moves the finger in small
 * steps, and stepping frames lets the game react before Result and Sounds are checked. Every
 * puzzle game is wired the same way. A controller is made, then a play state that points at it,
 * then a context whose states come from Context, and finally the controller is pointed back at the
 * context and play state with its piece count. The drawing game's helper puts a 20 by 20 texture
 * of dirt on a canvas 200 units square over the origin.
 */
using System.Linq;
using Landano.CYLAVEL.MicroGames;
using Landano.Timeline.AnimationHelpers;
using TelraTia.Drawing;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The drag and draw micro games, each handed its context as the run does and played with the finger: the puzzle
	/// games (a piece dragged to its slot is placed, all missing pieces placed win) and the drawing game (the finger
	/// cleans the picture until enough of it is covered).
	/// </summary>
	public class DragGameTests : DragGameTest
	{
		#region Puzzle games
		[Fact]
		public void AnimalFeedingIsWonByDraggingEachFoodToItsAnimal()
		{
			// No extra pieces, so only the two animals' foods are in play.
			AnimalFeedingContext game = AnimalFeeding(out GameObject visuals, 0);
			Play(game, visuals, 1);
			// Drops the sounds sent while the game started, so the count below sees only what the
			// two feedings send.
			Sounds.Clear();

			for(int i = 1; i <= 2; i++)
			{
				Transform food = visuals.transform.Find("Piece" + i + "_Food");
				// Each food is dropped at its own animal's x, at height 0.
				Drag(food.position, new Vector3(visuals.transform.Find("Piece" + i).position.x, 0f));
			}
			// One more frame lets the last placement end the game.
			UnityHost.Step(FRAME);

			Assert.True(Result);
			// Each fed animal played its win, with its own sound.
			Assert.Equal(2, Sounds.Count(sound => sound == "CYLAVEL_GlFa_Dog" || sound == "CYLAVEL_GlFa_Cat"));
		}

		[Fact]
		public void PuzzleTakesItsMissingAndExtraPiecesByDifficultyAndPutsBackAPieceDroppedOnAnotherSlotThenTimesOut()
		{
			// One extra food, so at difficulty 2 three foods go to the tray.
			AnimalFeedingContext game = AnimalFeeding(out GameObject visuals, 1);
			Play(game, visuals, 2);

			// Difficulty 2 takes both animals' food and one extra food to the tray.
			Transform[] foods = { visuals.transform.Find("Piece1_Food"), visuals.transform.Find("Piece2_Food"), visuals.transform.Find("Piece3_Food") };
			// All three end up at y -300, the height of every place that AnimalFeeding puts in the
			// trays.
			Assert.All(foods, food => Assert.Equal(-300f, food.position.y));
			Vector3 trayPlace = foods[0].position;
			// Piece1's food is dropped on the second animal's slot, which is the wrong one; the
			// game must send it back to where it came from.
			Drag(trayPlace, new Vector3(visuals.transform.Find("Piece2").position.x, 0f));

			Assert.Equal(trayPlace, foods[0].position);
			Assert.Contains("CYLAVEL_GlFa_Sad", Sounds);
			Assert.Null(Result);
			// 100 frames of 0.05 s, enough for the play timer to run out with a food still
			// missing.
			RunFor(5f);
			Assert.False(Result);
		}

		[Fact]
		public void BeeAssemblyIsWonByDraggingEachArmourPieceBackOntoTheBee()
		{
			GameObject visuals = Visuals("BeeAssembly");
			for(int i = 1; i <= 3; i++)
			{
				// Pieces sit at x -100, 0 and 100 at height 100, and their anchors sit at x -300,
				// 0 and 300 at height -300.
				Piece(visuals, "Piece" + i, 100f * (i - 2), 100f).AddComponent<LandanoSprite>();
				Part(visuals, "Piece" + i + "_Anchor", 300f * (i - 2), -300f);
				Renderer(visuals, "Visual" + i);
			}
			Part(visuals, "AnimationScaleAnchor");
			Renderer(Part(visuals, "Character"), "Body");

			GameObject prefab = Inactive("BeeAssembly");
			BeeAssemblyPiecesController controller = prefab.AddComponent<BeeAssemblyPiecesController>();
			PuzzleMicroGamePlayState play = prefab.AddComponent<PuzzleMicroGamePlayState>().Set("m_Controller", controller);
			BeeAssemblySuccessState success = prefab.AddComponent<BeeAssemblySuccessState>().Set("m_Controller", controller);
			PuzzleMicroGameContext game = Context<PuzzleMicroGameContext>(prefab, play, success, prefab.AddComponent<MicroGameFailState>()).Set("m_Controller", controller);
			// The controller needs the context and play state set before Play, and the piece count
			// tells it how many pieces there are.
			controller.Set("m_Context", game).Set("m_PlayState", play).Set("m_PieceCount", 3).Fill();
			prefab.GetComponentInChildren<TimelineShaderFloat>(true).Set("m_ShaderProperty", "_Fade");
			success.Set("m_PieceFlasher", controller.GetComponentInChildren<PuzzleMicroGamePieceFlasher>(true));
			Play(game, visuals, 1);

			for(int i = 1; i <= 3; i++)
			{
				Transform piece = visuals.transform.Find("Piece" + i);
				// Only pieces the game moved below the origin are dragged, each back to its own
				// starting point.
				if(piece.position.y < 0f)
				{
					Drag(piece.position, new Vector3(100f * (i - 2), 100f));
				}
			}
			UnityHost.Step(FRAME);

			Assert.True(Result);
			// Two placed sounds, one for each piece that was dragged back.
			Assert.Equal(2, Sounds.Count(sound => sound.EndsWith("_PLACED_EVENT")));
		}

		[Fact]
		public void BumblebeeTilePuzzleIsWonByDraggingTheMissingTileToItsPlace()
		{
			GameObject visuals = Visuals("Bumblebee");
			for(int i = 1; i <= 3; i++)
			{
				Piece(visuals, "Piece" + i, 100f * (i - 2), 100f);
			}
			Part(visuals, "WinVisual").AddComponent<LandanoSprite>();

			GameObject prefab = Inactive("Bumblebee");
			BumblebeePuzzleMicroGamePieceController controller = prefab.AddComponent<BumblebeePuzzleMicroGamePieceController>();
			PuzzleMicroGamePlayState play = prefab.AddComponent<PuzzleMicroGamePlayState>().Set("m_Controller", controller);
			PuzzleMicroGameContext game = Context<PuzzleMicroGameContext>(prefab, play, prefab.AddComponent<MicroGameSuccessState>(), prefab.AddComponent<MicroGameFailState>()).Set("m_Controller", controller);
			controller.Set("m_Context", game).Set("m_PlayState", play).Set("m_PieceCount", 3).Fill();
			// The play field is widened to 2000 square so that every point the drag passes lies on
			// it.
			prefab.transform.Find("m_PlayField").GetComponent<BoxCollider2D>().size = new Vector2(2000f, 2000f);
			// The tray has a single place, at (0, -300).
			Part(prefab.transform.Find("m_TrayAnchor").gameObject, "0", 0f, -300f);
			Play(game, visuals, 0);

			// Single throws unless exactly one tile was moved down to the tray at difficulty 0.
			Transform tile = Enumerable.Range(1, 3).Select(i => visuals.transform.Find("Piece" + i)).Single(piece => piece.position.y < 0f);
			// The number after "Piece" gives the tile's home x; for "Piece3" that is 100 × (3 − 2)
			// = 100.
			Drag(tile.position, new Vector3(100f * (int.Parse(tile.name.Substring(5)) - 2), 100f));
			UnityHost.Step(FRAME);

			Assert.True(Result);
			// Sorting makes the check ignore the order the sounds were sent in, while still
			// requiring exactly these three.
			Assert.Equal(new[] { "ON_BOARD_POWERUP", "ON_TILE_DRAGGED", "ON_TILE_PLACED_SUCCESS" }, Sounds.OrderBy(sound => sound));
		}

		[Fact]
		public void ChemistryClassIsWonByDraggingTheIngredientsIntoPlace()
		{
			GameObject visuals = Visuals("ChemistryClass");
			for(int i = 1; i <= 2; i++)
			{
				// Pieces start at x 100 and 200, both at height 100.
				Piece(visuals, "Piece" + i, 100f * i, 100f);
			}
			Part(visuals, "Boom_Explosion").AddComponent<Animation>().clip = new AnimationClip();
			Renderer(visuals, "WinJuice");
			Part(visuals, "Drop").AddComponent<Animator>();
			GameObject juice = Part(visuals, "Juice");
			juice.AddComponent<Animator>();
			juice.AddComponent<LandanoSprite>();

			GameObject prefab = Inactive("ChemistryClass");
			ChemistryClassPiecesController controller = prefab.AddComponent<ChemistryClassPiecesController>();
			ChemistryClassPlayState play = prefab.AddComponent<ChemistryClassPlayState>().Set("m_Controller", controller);
			ChemistryClassContext game = Context<ChemistryClassContext>(prefab, play, prefab.AddComponent<MicroGameSuccessState>(), prefab.AddComponent<ChemistryClassFailState>()).Set("m_Controller", controller);
			// The touch handling lives on its own child object, and the controller is handed it as
			// m_TouchController.
			ChemistryClassDraggableObjectController drag = Part(prefab, "Drag").AddComponent<ChemistryClassDraggableObjectController>();
			controller.Set("m_Context", game).Set("m_PlayState", play).Set("m_PieceCount", 2).Set("m_TouchController", drag).Fill();
			prefab.GetComponentInChildren<TimelineShaderFloat>(true).Set("m_ShaderProperty", "_Fill");
			Transform tray = prefab.transform.Find("m_TrayAnchor");
			// Two tray places, at x -100 and 100, both at height -300.
			Part(tray.gameObject, "0", -100f, -300f);
			Part(tray.gameObject, "1", 100f, -300f);
			Play(game, visuals, 1);

			for(int i = 1; i <= 2; i++)
			{
				// Each ingredient is dragged from wherever the game put it back to its start.
				Drag(visuals.transform.Find("Piece" + i).position, new Vector3(100f * i, 100f));
			}
			UnityHost.Step(FRAME);

			Assert.True(Result);
		}

		[Fact]
		public void TidyBunnyIsWonWhenEveryBunnyDraggedToItsSpotHasDroppedIntoTheHat()
		{
			GameObject visuals = Visuals("TidyBunny");
			for(int i = 1; i <= 2; i++)
			{
				// Each bunny piece sits at x -100 or 100 at height 100, and its WorldPos marker is
				// straight below it at -300.
				Animated(Piece(visuals, "Piece" + i, 200f * i - 300f, 100f), "Bunny_" + i);
				Part(visuals, "WorldPos_" + i, 200f * i - 300f, -300f);
			}
			Part(visuals, "Hat_Poof_Emitter").AddComponent<ParticleSystem>();
			Part(visuals, "Bunny_Poof_Emitter").AddComponent<ParticleSystem>();

			GameObject prefab = Inactive("TidyBunny");
			TidyBunnyPiecesController controller = prefab.AddComponent<TidyBunnyPiecesController>();
			PuzzleMicroGamePlayState play = prefab.AddComponent<PuzzleMicroGamePlayState>().Set("m_Controller", controller);
			PuzzleMicroGameContext game = Context<PuzzleMicroGameContext>(prefab, play, prefab.AddComponent<MicroGameSuccessState>(), prefab.AddComponent<MicroGameFailState>()).Set("m_Controller", controller);
			TidyBunnyAnimationController bunnies = Part(prefab, "Bunnies").AddComponent<TidyBunnyAnimationController>().Set("m_Context", game);
			// DropEnd, at (0, -200), is the point the dropped bunnies are animated towards.
			bunnies.Set("m_DropEnd", Part(prefab, "DropEnd", 0f, -200f).transform);
			controller.Set("m_Context", game).Set("m_PlayState", play).Set("m_PieceCount", 2).Set("m_AnimationController", bunnies).Fill();
			Play(game, visuals, 1);

			for(int i = 1; i <= 2; i++)
			{
				Drag(visuals.transform.Find("Piece" + i).position, new Vector3(200f * i - 300f, 100f));
			}
			// Dropped, the bunnies fall into the hat; the game is won as the last one lands.
			Assert.Null(Result);
			// 20 frames, enough for both drops to finish.
			RunFor(1f);

			Assert.True(Result);
			// The last bunny is hidden once it is in the hat.
			Assert.False(visuals.transform.Find("Piece2").gameObject.activeSelf);
			// One poof for each bunny.
			Assert.Equal(2, Sounds.Count(sound => sound == "CYLAVEL_ZtTb_Poof"));
		}

		/// <summary>
		/// The animal feeding game: two animals, their foods, one extra food, and the trays' places.
		/// </summary>
		private static AnimalFeedingContext AnimalFeeding(out GameObject visuals, int extraPieces)
		{
			visuals = Visuals("AnimalFeeding");
			// Every food starts at the origin; the game itself moves them to the tray places.
			Part(visuals, "PuzzleAnchor", 0f, 200f);
			Part(visuals, "FoodPiecesAnchor");
			for(int i = 1; i <= 3; i++)
			{
				if(i <= 2)
				{
					// Each animal has both a dog and a cat variant under its Visual part.
					GameObject variants = Part(Part(visuals, "Piece" + i), "Visual");
					Animated(variants, "Dog01@2x");
					Animated(variants, "Cat@2x");
				}
				Piece(visuals, "Piece" + i + "_Food", 0f, 0f);
				// Tray "i_Items" holds i places at x = 300 × place − 300, so 3_Items has places at
				// -300, 0 and 300, all at height -300.
				GameObject tray = Part(visuals, i + "_Items");
				for(int place = 0; place < i; place++)
				{
					Part(tray, place.ToString(), 300f * place - 300f, -300f);
				}
			}

			GameObject prefab = Inactive("AnimalFeeding");
			AnimalFeedingGamePiecesController controller = prefab.AddComponent<AnimalFeedingGamePiecesController>();
			PuzzleMicroGamePlayState play = prefab.AddComponent<PuzzleMicroGamePlayState>().Set("m_Controller", controller);
			AnimalFeedingContext game = Context<AnimalFeedingContext>(prefab, play, prefab.AddComponent<MicroGameSuccessState>(), prefab.AddComponent<MicroGameFailState>())
				.Set("m_Controller", controller).Fill();
			// Two pieces to place, plus the given number of extra foods in the tray.
			controller.Set("m_Context", game).Set("m_PlayState", play).Set("m_PieceCount", 2).Set("m_ExtraPiecesCount", extraPieces).Fill();
			return game;
		}
		#endregion

		#region Drawing game
		[Fact]
		public void WashTheDogIsWonByWipingEnoughOfTheDirtOff()
		{
			WashTheDog(out DrawingGameContext game, out GameObject visuals);
			Play(game, visuals, 0);

			// At difficulty 0 the brush reaches 60 around the finger and 60% of the dirt must go: one stroke is not enough.
			Drag(new Vector3(-100f, -50f), new Vector3(100f, -50f));
			// After one stroke along y -50 the result is still undecided.
			Assert.Null(Result);
			// A second stroke along y 50 covers the rest that is needed.
			Drag(new Vector3(-100f, 50f), new Vector3(100f, 50f));
			UnityHost.Step(FRAME);

			Assert.True(Result);
			// On a win the sponge is hidden.
			Assert.False(visuals.transform.Find("Sponge").GetComponent<MeshRenderer>().enabled);
			Assert.Contains("CYLAVEL_GlWdg_Success", Sounds);
		}

		[Fact]
		public void WashTheDogIsLostWhenTimeRunsOutBeforeEnoughIsClean()
		{
			WashTheDogController controller = WashTheDog(out DrawingGameContext game, out GameObject visuals);
			// Difficulty 6 gives a smaller brush and a higher share to clean than difficulty 0.
			Play(game, visuals, 6);

			// At difficulty 6 the brush reaches 40 and 80% must go: a stroke across the middle cleans that band only.
			Drag(new Vector3(-100f, 0f), new Vector3(100f, 0f));
			// The texture is 20 by 20, so index 10 × 20 + 10 = 210 is row 10, column 10, the
			// centre, which lies on the stroke; pixel 0 is a corner, 100 units from the stroke and
			// so out of reach.
			Color[] pixels = controller.GetComponentInChildren<DrawingGameCanvas>().Texture.GetPixels();
			Assert.Equal(0f, pixels[10 * 20 + 10].a);
			Assert.Equal(1f, pixels[0].a);
			// 80 frames, past the end of the play timer.
			RunFor(4f);

			Assert.False(Result);
		}

		/// <summary>
		/// The dog washing game: a canvas 200 wide over the origin, whose picture is 20 by 20 pixels of dirt; the sponge,
		/// dog and particles of its visuals.
		/// </summary>
		private static WashTheDogController WashTheDog(out DrawingGameContext game, out GameObject visuals)
		{
			visuals = Visuals("WashTheDog");
			Renderer(visuals, "Sponge");
			Animated(visuals, "WashTheDog");
			Part(visuals, "CleanParticles").AddComponent<ParticleSystem>();

			GameObject prefab = Inactive("WashTheDog");
			WashTheDogController controller = prefab.AddComponent<WashTheDogController>();
			DrawingGamePlayingState play = prefab.AddComponent<DrawingGamePlayingState>().Set("m_Controller", controller);
			game = Context<DrawingGameContext>(prefab, play, prefab.AddComponent<DrawingGameSuccessState>(), prefab.AddComponent<DrawingGameFailState>()).Set("m_Controller", controller);

			MeshRenderer canvasRenderer = Renderer(prefab, "Canvas");
			// The two vertices span -100 to 100 on both axes, which gives the canvas a 200 square
			// area over the origin.
			canvasRenderer.gameObject.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-100f, -100f), new Vector3(100f, 100f) } };
			Texture2D dirt = new Texture2D(20, 20);
			// 400 = 20 × 20 pixels, all the same opaque brown, so cleaning shows up as a change in
			// alpha.
			dirt.SetPixels(Enumerable.Repeat(new Color(0.4f, 0.3f, 0.2f), 400).ToArray());
			DrawingGameCanvas canvas = canvasRenderer.gameObject.AddComponent<DrawingGameCanvas>().Set("m_Picture", dirt).Set("m_Renderer", canvasRenderer);
			CanvasEvaluation evaluation = Part(prefab, "Evaluation").AddComponent<CanvasEvaluation>().Set("m_Canvas", canvas);
			controller.Set("m_PlayState", play).Set("m_DrawingGameCanvas", canvas).Set("m_CanvasEvaluation", evaluation).Fill();
			return controller;
		}
		#endregion
	}
}
