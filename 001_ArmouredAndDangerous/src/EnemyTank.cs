/*
 * Runs a computer-controlled team of tanks, one frame at a time, as a state machine held in
 * moveStatus. The normal loop is SELECT_TANK, then SELECT_MOVE, then either MOVE_TANK or
 * PRIMARY/SECONDARY_TARGETTING followed by the matching ATTACK state, then back to SELECT_TANK or
 * SELECT_MOVE on a coin flip. StaticInit must run before any instance is built, because the
 * constructor reads the static gameType; StaticUpdate refreshes the shared view matrix each frame.
 * Update calls enemyUpdate, which advances the Team, applies hit damage to the player's Team and
 * hands control to the AI routine for the current game type. Weighted random choices are made by
 * adding the same entry to a list several times and picking one entry uniformly.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;
using JaltaTro;

namespace Armoured_And_Dangerous
{
	/// <summary>
	/// All decisions act on the currently selected tank of EnemyTanks. The targeting fields below
	/// carry state from one frame to the next, because a single decision takes several Update calls
	/// to play out.
	/// </summary>
	class EnemyTank
	{
		/// <summary>
		/// Team owned by this controller; it is built in the constructor and every AI action, draw
		/// call and HUD query goes through it.
		/// </summary>
		public Team EnemyTanks;

		/// <summary>
		/// Holds the result of the latest Team.update, which a minesweeper attack may overwrite;
		/// when it is true during an attack state, enemyUpdate closes that attack.
		/// getAnimationEnded exposes it.
		/// </summary>
		private bool enemyAnimationEnded;

		#region Gameplay Variables

		/// <summary>
		/// Indices of the active tanks, taken from getActiveTanks. Update refreshes it before and
		/// after the AI step. If it is empty, every AI routine skips all of its states.
		/// </summary>
		private IList<int> aliveEnemmies = new List<int>();

		/// <summary>
		/// Shared by all instances and set once per frame by StaticUpdate; passed to Team.update
		/// together with PROJECTION.
		/// </summary>
		private static Matrix VIEW;
		private static Matrix PROJECTION;

		/// <summary>
		/// Static, so every instance plays the same mode; read by the constructor, enemyUpdate,
		/// isLevelOverPlayerWins and DrawHUD.
		/// </summary>
		private static GAMETYPE gameType;

		/// <summary>
		/// Current state of the AI state machine. Only the AI routines, MoveSelectedTank, Update
		/// and the attack-ending code in enemyUpdate change it.
		/// </summary>
		private MoveStatus moveStatus;

		/// <summary>
		/// One generator per instance. Next(min, max) excludes max, so GetRandomInt(0, 2) yields
		/// only 0 or 1.
		/// </summary>
		private Random rand1 = new Random();

		/// <summary>
		/// Two-phase flag shared by MoveSelectedTank and the targeting states. During targeting it
		/// turns true once a target tile is chosen, and on the next frame the commit branch
		/// consumes it and sets it back to false. During a move it stays true while a path has been
		/// issued and the tank is still travelling.
		/// </summary>
		private bool finishedMove = false;

		/// <summary>
		/// World position the attacking tank turns toward with LookAT; it is filled from the target
		/// tile when a target is committed, and Update passes it into enemyUpdate.
		/// </summary>
		private Vector3 TargetPosition = Vector3.Zero;

		/// <summary>
		/// Box tested for hits while an attack animation runs. A default BoundingBox acts as the
		/// "no target" sentinel; every comparison against new BoundingBox() relies on it.
		/// </summary>
		private BoundingBox boundingBoxTarget;

		/// <summary>
		/// Index of the targeted player tank; -1 routes damage to the command centre or to a cap
		/// tower instead.
		/// </summary>
		private int TargetTankIndex = -1;

		/// <summary>
		/// Index of the targeted player cap tower; only the capture-the-flag commit sets it to
		/// something other than -1.
		/// </summary>
		private int TargetCapTowerIndex = -1;
		
		/// <summary>
		/// Tile picked during targeting; the commit step turns it into TargetPosition and a target
		/// box, and it is set back to -1 when an attack ends.
		/// </summary>
		private int TargetTileID;

		/// <summary>
		/// Becomes true once the selected tank gets within 10 of the player command centre tile
		/// while moving, or within 20 while a radar fires its primary in search and destroy.
		/// Nothing here sets it back to false, and it changes the selection weights, the move
		/// weights and the move destinations.
		/// </summary>
		private bool isPlayerCommandCentreFound = false;
		/// <summary>
		/// Refreshed from the player Team at the start of every DOAI_Strategy call; the other modes
		/// leave it at whatever value it last held.
		/// </summary>
		private int playerCommandCentreTileID = -1;

		/// <summary>
		/// Refreshed from getNumberofTanks at the top of each AI routine; it bounds the selection
		/// loops.
		/// </summary>
		private int NumberOFTanks;

		/// <summary>
		/// Owner id passed to the Mine queries, so that mines laid by this team can be told apart
		/// from the other team's mines.
		/// </summary>
		private int teamID;

		#endregion

		#region HUD

		/// <summary>
		/// HUD textures shared by all instances; StaticInit loads them, and DrawHUD needs
		/// StaticInit to have run first.
		/// </summary>
		private static Texture2D HUDHealthSmallIcon;
		private static Texture2D HUDTankSmallIcon;
		private static Texture2D HUDFlagSmallIcon;
		private static Texture2D HUDTankSmallDeathIcon;
		private static Texture2D HUDCapTowerMinimap;

		/// <summary>
		/// Minimap scale in pixels; StaticInit sets both values to 196, and DrawHUD uses them to
		/// map world positions onto the minimap.
		/// </summary>
		private static int hudWidth;
		private static int hudHeight;
		#endregion

		/// <summary>
		/// Enemy Player Constructor
		/// </summary>
		/// <param name="Content"></param>
		/// <param name="spawnPoints"></param>
		/// <param name="startAngle"></param>
		/// <param name="worldStartIndex"></param>
		/// <param name="diffuseTextureSuffix"></param>
		/// <param name="tanks"></param>
		/// <param name="TeamID"></param>
		public EnemyTank(ContentManager Content, Int32[] spawnPoints, float startAngle, int worldStartIndex, string diffuseTextureSuffix, IList<string> tanks, int TeamID)
		{
			// Local tank count for the constructor only; it is separate from the field
			// NumberOFTanks, which the AI routines refresh.
			int NumberOfTanks = tanks.Count;

            this.teamID = TeamID;

			// The array holds one settings entry per name in tanks. A name that matches none of
			// the five exact, case-sensitive strings leaves its entry null, and the null is passed
			// on to Team.
			TankSettings[] tankSettings = new TankSettings[NumberOfTanks];

			for (int i = 0; i < NumberOfTanks; i++)
			{
				if (tanks[i] == "LRLD")
				{
					tankSettings[i] = new TankSettings(TANKTYPE.LRLD, Content);
				}
				else if (tanks[i] == "SRHD")
				{
					tankSettings[i] = new TankSettings(TANKTYPE.SRHD, Content);
				}
				else if(tanks[i] == "RADAR")
				{
					tankSettings[i] = new TankSettings(TANKTYPE.RADAR, Content);
				}
				else if (tanks[i] == "MEDIC")
				{
					tankSettings[i] = new TankSettings(TANKTYPE.MEDIC, Content);
				}
				else if (tanks[i] == "MINESWEEPER")
				{
					tankSettings[i] = new TankSettings(TANKTYPE.MINESWEEPER, Content);
				}
			}

			// The command centre asset depends on gameType, so StaticInit must already have set
			// the mode; otherwise gameType holds its default enum value.
			string commandcenteraString = "slam_commandcentre1";
			
			if(gameType == GAMETYPE.CAPTURE_THE_FLAG)
			{
				commandcenteraString = "slam_captureflag";
			}

			// The Team receives the spawn points, the settings, the world start index, the texture
			// suffix and the team id, and builds the tanks and the command centre or flag asset.
			EnemyTanks = new Team(NumberOfTanks, spawnPoints, tankSettings, worldStartIndex, diffuseTextureSuffix, Content, commandcenteraString, TeamID);

            // Every tank, and then the command centre, gets the same starting heading; startAngle
            // is given in degrees and converted to radians.
            for (int i = 0; i < NumberOfTanks; i++)
			{
				EnemyTanks.setYRotation(i, MathHelper.ToRadians(startAngle));
			}
			EnemyTanks.setYRotComandCenter(MathHelper.ToRadians(startAngle));

			// Fills the alive list at once so that isLevelOverPlayerWins and the first Update have
			// data.
			aliveEnemmies = EnemyTanks.getActiveTanks();
		}

		/// <summary>
		/// Initializes static game vairables
		/// </summary>
		/// <param name="DEVICE"></param>
		/// <param name="Proj"></param>
		/// <param name="GameType"></param>
		public static void StaticInit(GraphicsDevice DEVICE, Matrix Proj, GAMETYPE GameType)
		{
			// Sets the projection and game type shared by all instances. This must be called
			// before any EnemyTank is constructed and before DrawHUD.
			PROJECTION = Proj;
			gameType = GameType;

			// Icons are read straight from files under this folder, relative to the working
			// directory, with Texture2D.FromFile rather than the content manager.
			String texturePath = "./Content/HUD/TANKHUD";

			HUDFlagSmallIcon = Texture2D.FromFile(DEVICE, texturePath + "/flagicon.png");
			HUDHealthSmallIcon = Texture2D.FromFile(DEVICE, texturePath + "/healthicon.png");
			HUDTankSmallIcon = Texture2D.FromFile(DEVICE, texturePath + "/tankicon.png");
			HUDTankSmallDeathIcon = Texture2D.FromFile(DEVICE, texturePath + "/tankdeath.png");
			HUDCapTowerMinimap = Texture2D.FromFile(DEVICE, texturePath + "/RED.png");

			hudWidth = 196;
			hudHeight = 196;
		}

		/// <summary>
		/// Update the enemy turn logic - selecting AI move and so on
		/// </summary>
		/// <param name="gameTime"></param>
		/// <param name="playerTanks"></param>
		/// <param name="player"></param>
		public void Update(GameTime gameTime, ref Team playerTanks, Vector3 cameraPosition, bool player)
		{
			// Refreshed before the AI step so that tank selection sees the deaths from the
			// previous frame.
			aliveEnemmies = EnemyTanks.getActiveTanks();

			enemyUpdate(gameTime, TargetPosition, ref playerTanks, cameraPosition, player);

			// Refreshed again afterwards. If the selected tank died during this frame,
			// searchSelectedPlayer(true) moves the selection to another tank and the state machine
			// restarts at SELECT_TANK, so a dead tank never keeps the turn.
			aliveEnemmies = EnemyTanks.getActiveTanks();

			if (aliveEnemmies.Count > 0)
				if (aliveEnemmies.Contains(EnemyTanks.getSelectedTank()) == false)
				{
					EnemyTanks.searchSelectedPlayer(true);
					this.moveStatus = MoveStatus.SELECT_TANK;
				}
		}

		/// <summary>
		/// Update the static view matrix only, call once not for each instance.
		/// </summary>
		/// <param name="View"></param>
		public static void StaticUpdate(Matrix View)
		{
			// Call once per frame for the whole class; every instance reads the same VIEW in
			// Team.update.
			VIEW = View;
		}

		/// <summary>
		/// Enemy AI Turn logic private method.
		/// </summary>
		/// <param name="gameTime"></param>
		/// <param name="TargetPosition"></param>
		/// <param name="playerTanks"></param>
		/// <param name="camPosition"></param>
		/// <param name="player"></param>
		private void enemyUpdate(GameTime gameTime, Vector3 TargetPosition, ref Team playerTanks, Vector3 camPosition, bool player)
		{
			// Team.update advances animations, projectiles and movement, and reports whether the
			// current animation has ended; that flag decides below whether an attack closes on
			// this frame.
			enemyAnimationEnded = EnemyTanks.update(gameTime, VIEW, PROJECTION, true, TargetPosition, camPosition);

			// Special Case for mineswweper primary attack
			if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
			{
				if (moveStatus == MoveStatus.PRIMARY_ATTACK)
				{
					enemyAnimationEnded = EnemyTanks.doMinePrimaryAttack(enemyAnimationEnded);
				}
				else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
				{
					// If the player's current tank tile already holds a mine from this team, the
					// secondary attack is skipped and marked ended at once. Otherwise it plays
					// out, and when it ends the mine at TargetTileID is removed, passing the
					// player's position.
					if (!Mine.TileContainsMineFromOwner(playerTanks.getTankTile(), this.teamID))
					{
						enemyAnimationEnded = EnemyTanks.doMineSecondaryAttack(enemyAnimationEnded);

						if (enemyAnimationEnded)
						{
							Mine.RemoveMine(TargetTileID, playerTanks.getPosition());
						}
					}
					else
					{
						enemyAnimationEnded = true;
					}
				}
			}

			// The AI runs only while the selected tank is alive. There is no branch for TUTORIAL,
			// so in that mode the tanks are updated and take hits but never choose actions.
			if (aliveEnemmies.Contains(EnemyTanks.getSelectedTank()))
			{
				if(gameType == GAMETYPE.SEARCH_AND_DESTROY)
				{
				    DOAI_Strategy(ref playerTanks);
				}
				else if(gameType == GAMETYPE.DEATH_MATCH)
				{
				    DOAI_DeathMatch(ref playerTanks);
				}
				else if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
				{
				    DOAI_CaptureFlag(ref playerTanks);
				}
			}
			// Only attack states react to the end of an animation; the move and targeting states
			// drive their own transitions.
			if (enemyAnimationEnded)
			{
				if (this.moveStatus == MoveStatus.PRIMARY_ATTACK)
				{
					EnemyTanks.StartAnimation("idle");
					if (EnemyTanks.getSelectedTankType() == TANKTYPE.MEDIC)
					{
						EnemyTanks.doMedicPrimaryAttackCleanUp();
					}

					// A coin flip: 1 hands the turn to a freshly selected tank and 0 lets the same
					// tank pick another move.
					int randMove = this.GetRandomInt(0, 2);

					if (randMove == 1)
					{
						moveStatus = MoveStatus.SELECT_TANK;
					}
					else
					{
						moveStatus = MoveStatus.SELECT_MOVE;
					}

					TargetPosition = Vector3.Zero;
					// Setting the box back to the default sentinel stops the hit checks below, and
					// the indices return to -1 so the next target starts clean.
					boundingBoxTarget = new BoundingBox();
					TargetTankIndex = -1;
					TargetTileID = -1;
					TargetCapTowerIndex = -1;
				}
				else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
				{
					EnemyTanks.StartAnimation("idle");
					if (EnemyTanks.getSelectedTankType() == TANKTYPE.MEDIC)
					{
						EnemyTanks.doMedicSecondaryAttackCleanUp();
					}

					// Same coin flip as after a primary attack.
					int randMove = this.GetRandomInt(0, 2);

					if (randMove == 1)
					{
						moveStatus = MoveStatus.SELECT_TANK;
					}
					else
					{
						moveStatus = MoveStatus.SELECT_MOVE;
					}

					TargetPosition = Vector3.Zero;
					boundingBoxTarget = new BoundingBox();
					TargetTileID = -1;
					TargetTankIndex = -1;
					TargetCapTowerIndex = -1;
				}
			}
			else
			{
				// While an attack animation runs and a target box exists, hits are checked every
				// frame, and the damage is applied as a negative health change to the player Team.
				// In death match with TargetTankIndex -1 neither branch applies damage.
				if (boundingBoxTarget != new BoundingBox())
				{
					float damage = 0;

					// With no tank index, the target must be a structure: the command centre in
					// search and destroy, or a cap tower in capture the flag, but only when a
					// tower index was resolved.
					if (TargetTankIndex == -1)
					{
						if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
						{
							damage = EnemyTanks.collisionDetectionCommandCenter(boundingBoxTarget);

							if (damage != 0)
							{
								playerTanks.setCommandCenterHealth(-damage, player);
							}
						}
						else if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
						{
							if (TargetCapTowerIndex != -1)
							{
								damage = EnemyTanks.collisionDetectionCapTowers(boundingBoxTarget);

								if (damage != 0)
								{
									playerTanks.setCapTowerHealth(-damage, TargetCapTowerIndex, player);
								}
							}
						}
					}
					else
					{
						// setHealth is called even when collisionDetection returns 0; the change
						// is then -0.
						damage = EnemyTanks.collisionDetection(boundingBoxTarget);

						playerTanks.setHealth(-damage, TargetTankIndex, player);
					}
				}
			}
		}

		/// <summary>
		/// Search and destroy logic
		/// </summary>
		/// <param name="playerTanks"></param>
		private void DOAI_Strategy(ref Team playerTanks)
		{
			// These values are computed again on every frame, whatever the state.
			Int32 nearestTankToEnemy = playerTanks.getNearestTanktoTile(EnemyTanks.GetSelectedTankTile());
			playerCommandCentreTileID = playerTanks.getCommandCentreTile();

			NumberOFTanks = EnemyTanks.getNumberofTanks();

			// Window of tile IDs centred on the selected tank. For example, tile 120 with a
			// primary radius of 10 gives the window 110 to 130. The bounds are not clamped here
			// before they reach getRandomNonCollidingTile.
			Int32 maxPrimaryRad = EnemyTanks.GetSelectedTankTile() - EnemyTanks.getPrimaryRadius();
			Int32 maxPrimaryRadFront = EnemyTanks.GetSelectedTankTile() + EnemyTanks.getPrimaryRadius();

			Int32 maxSecondaryRad = EnemyTanks.GetSelectedTankTile() - EnemyTanks.getSecondaryRadius();
			Int32 maxSecondaryRadFront = EnemyTanks.GetSelectedTankTile() + EnemyTanks.getSecondaryRadius();

			Int32 enemyTileID = EnemyTanks.getCommandCentreTile();

			TANKTYPE selectedTankType = EnemyTanks.getSelectedTankType();

			if (aliveEnemmies.Count > 0)
			{
				// Weighted lottery over the alive tanks: each index is added once per weight and
				// one entry is drawn. Before the command centre is found, the weights are LRLD 2,
				// SRHD 2, MINESWEEPER 1, RADAR 3 and MEDIC 1. For example, one LRLD (index 0) and
				// one RADAR (index 1) give [0,0,1,1,1], so the radar wins 3 times in 5.
				if (moveStatus == MoveStatus.SELECT_TANK)
				{
					teamCleanUp();

					IList<int> tanks = new List<int>();

					if (isPlayerCommandCentreFound == false)
					{
						for (int i = 0; i < NumberOFTanks; i++)
						{
							if (aliveEnemmies.Contains(i))
							{
								TANKTYPE tankType = EnemyTanks.getTankType(i);
								if (tankType == TANKTYPE.LRLD)
								{
									tanks.Add(i);
									tanks.Add(i);
								}
								else if (tankType == TANKTYPE.SRHD)
								{
									tanks.Add(i);
									tanks.Add(i);
								}
								else if (tankType == TANKTYPE.MINESWEEPER)
								{
									tanks.Add(i);
								}
								else if (tankType == TANKTYPE.RADAR)
								{
									tanks.Add(i);
									tanks.Add(i);
									tanks.Add(i);
								}
								else if (tankType == TANKTYPE.MEDIC)
								{
									tanks.Add(i);
								}
							}
						}
					}
					else
					{
						// Once the command centre is found, the two attacking types rise to weight
						// 4 each and RADAR drops to 1.
						for (int i = 0; i < NumberOFTanks; i++)
						{
							if (aliveEnemmies.Contains(i))
							{
								TANKTYPE tankType = EnemyTanks.getTankType(i);
								if (tankType == TANKTYPE.LRLD)
								{
									tanks.Add(i);
									tanks.Add(i);
									tanks.Add(i);
									tanks.Add(i);
								}
								else if (tankType == TANKTYPE.SRHD)
								{
									tanks.Add(i);
									tanks.Add(i);
									tanks.Add(i);
									tanks.Add(i);
								}
								else if (tankType == TANKTYPE.MINESWEEPER)
								{
									tanks.Add(i);
								}
								else if (tankType == TANKTYPE.RADAR)
								{
									tanks.Add(i);
								}
								else if (tankType == TANKTYPE.MEDIC)
								{
									tanks.Add(i);
								}
							}
						}
					}

					// Next(0, tanks.Count) draws a position in the weighted list, so tanks with
					// more entries are chosen more often.
					int selectRand = rand1.Next(0, tanks.Count);
					EnemyTanks.setSelectedPlayer(tanks[selectRand]);
					nearestTankToEnemy = playerTanks.getNearestTanktoTile(EnemyTanks.GetSelectedTankTile());

					moveStatus = MoveStatus.SELECT_MOVE;
				}
				else if (moveStatus == MoveStatus.SELECT_MOVE)
				{
					// teamCleanUp clears any leftover path and animation before a new move is
					// chosen.
					teamCleanUp();

					// getRandomMove may return SELECT_TANK, which takes effect on the next frame.
					moveStatus = getRandomMove(ref playerTanks);

					if (moveStatus == MoveStatus.PRIMARY_ATTACK)
					{
						// An attack with a positive radius first goes through targeting. With
						// radius 0 the tank stays in PRIMARY_ATTACK aimed at itself: its own
						// position and its own box become the target.
						if (EnemyTanks.getPrimaryRadius() > 0)
						{
							moveStatus = MoveStatus.PRIMARY_TARGETTING;
						}
						else
						{
							finishedMove = false;
							TargetPosition = EnemyTanks.getPosition();
							boundingBoxTarget = EnemyTanks.getBoundingBox();
						}
					}

					// This is tested separately from the primary check, but the two cannot both
					// fire, because the first check only ever sets PRIMARY_TARGETTING.
					if (moveStatus == MoveStatus.SECONDARY_ATTACK)
					{
						if (EnemyTanks.getSecondaryRadius() > 0)
						{
							moveStatus = MoveStatus.SECONDARY_TARGETTING;
						}
						else
						{
							finishedMove = false;
							TargetPosition = EnemyTanks.getPosition();
							boundingBoxTarget = EnemyTanks.getBoundingBox();
						}
					}
				}
				else if (moveStatus == MoveStatus.MOVE_TANK)
				{
					// The attacking types wander anywhere on the map until the command centre is
					// found, then pick destinations within 6 tile IDs of it.
					if (selectedTankType == TANKTYPE.LRLD || selectedTankType == TANKTYPE.SRHD)
					{
						if (isPlayerCommandCentreFound == false)
						{
							MoveSelectedTank(0, Grid.getNumberTiles() - 1);
						}
						else
						{
							MoveSelectedTank(playerCommandCentreTileID - 6, playerCommandCentreTileID + 6);
						}
					}
					else if (selectedTankType == TANKTYPE.RADAR)
					{
						// The radar heads for the command centre area until it is found, then
						// shadows the nearest player tank within 8 tile IDs.
						if (isPlayerCommandCentreFound == false)
						{
							MoveSelectedTank(playerCommandCentreTileID - 6, playerCommandCentreTileID + 6);
						}
						else
						{
							MoveSelectedTank(nearestTankToEnemy - 8, nearestTankToEnemy + 8);
						}
					}
					else if (selectedTankType == TANKTYPE.MEDIC)
					{
						// The medic goes within 3 of a random teammate that needs healing,
						// otherwise within 3 of one that needs a refill, otherwise anywhere on the
						// map.
						IList<int> hurtTanks = getHurtTanks();
						IList<int> scavTanks = getRefillTanks();

						if (hurtTanks.Count > 0)
						{
							int randIndex = GetRandomInt(0, hurtTanks.Count);
							MoveSelectedTank(hurtTanks[randIndex] - 3, hurtTanks[randIndex] + 3);
						}
						else if (scavTanks.Count > 0)
						{
							int randIndex = GetRandomInt(0, scavTanks.Count);
							MoveSelectedTank(scavTanks[randIndex] - 3, scavTanks[randIndex] + 3);
						}
						else
						{
							MoveSelectedTank(0, Grid.getNumberTiles() - 1);
						}
					}
					else if (selectedTankType == TANKTYPE.MINESWEEPER)
					{
						// The minesweeper stays within 5 tile IDs of its own command centre.
						MoveSelectedTank(enemyTileID - 5, enemyTileID + 5);
					}
				}
				else if (moveStatus == MoveStatus.PRIMARY_TARGETTING)
				{
					// Frame one of targeting builds a list of candidate tiles and draws one. If
					// the list is empty, it tries a single random tile inside the radius window;
					// when that tile is out of range, finishedMove stays false and the next frame
					// tries again.
					if (!finishedMove)
					{
						IList<int> playerTankTiles = playerTanks.getAliveTankTiles();

						IList<int> playerCandidateTankTiles = new List<int>();
						// Medic gets special check to heal tanks
						if (selectedTankType == TANKTYPE.MEDIC)
						{
							playerCandidateTankTiles = getHurtTanks();
						}
						else if (selectedTankType == TANKTYPE.MINESWEEPER)
						{
							playerCandidateTankTiles = new List<int>();
							// The minesweeper's primary target is any free tile on the map,
							// because its attack is a journey rather than a shot.
							playerCandidateTankTiles.Add(Grid.getRandomNonCollidingTile(0, Grid.getNumberTiles() - 1));
						}
						else 
						{
							for (int i = 0; i < playerTankTiles.Count; i++)
							{
								// Force an attack on the red tank if possible - overwrites decision engine
								if (this.EnemyTanks.checkIfWithinRadius(playerTankTiles[i], MoveStatus.PRIMARY_ATTACK))
								{
									playerCandidateTankTiles.Add(playerTankTiles[i]);
								}
							}
							if (this.EnemyTanks.checkIfWithinRadius(this.playerCommandCentreTileID, MoveStatus.PRIMARY_ATTACK))
							{
								// Each block tile of the command centre is added, so a centre
								// covering 4 tiles counts 4 times against each single tank in
								// range.
								Int32[] commandCentreTiles = Grid.getBlockIDs(this.playerCommandCentreTileID);

								for (int i = 0; i < commandCentreTiles.Length; i++)
								{
									playerCandidateTankTiles.Add(commandCentreTiles[i]);
								}
							}
						}

						// Shoot randomly at valid red tanks
						if (playerCandidateTankTiles.Count > 0)
						{
							int randIndex = this.GetRandomInt(0, playerCandidateTankTiles.Count);
							this.TargetTileID = playerCandidateTankTiles[randIndex];

							// For the minesweeper, the chosen tile becomes a travel path, which
							// doMinePrimaryAttack in enemyUpdate then plays out.
							if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
							{
								EnemyTanks.calculatePath(TargetTileID);
							}
							finishedMove = true;
						}

						// random search for a valid target
						if (!finishedMove)
						{
							TargetTileID = Grid.getRandomNonCollidingTile(maxPrimaryRad, maxPrimaryRadFront);

							// If too far then repeat
							if (this.EnemyTanks.checkIfWithinRadius(TargetTileID, MoveStatus.PRIMARY_ATTACK))
							{
								if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
								{
									EnemyTanks.calculatePath(TargetTileID);
								}
								finishedMove = true;
							}
						}
					}
					else
					{
						// Frame two commits the target. The tile is first tested against the
						// command centre box; when that comes back as the default, the tank
						// occupying the tile gives the box and the index. If the tile holds
						// neither, the box stays default and no damage is applied.
						finishedMove = false;
						moveStatus = MoveStatus.PRIMARY_ATTACK;
						TargetPosition = Grid.getTilePosition(TargetTileID);
						boundingBoxTarget = playerTanks.getBBComandCentre(TargetTileID);
						TargetTankIndex = -1;
						if (boundingBoxTarget == new BoundingBox())
						{
							boundingBoxTarget = playerTanks.getBBTankInTile(TargetTileID);
							TargetTankIndex = playerTanks.getTankIndexinTile(TargetTileID);
						}
					}
				}
				else if (moveStatus == MoveStatus.SECONDARY_TARGETTING)
				{
					if (finishedMove == false)
					{
						IList<int> playerTankTiles = playerTanks.getAliveTankTiles();

						IList<int> playerCandidateTankTiles = new List<int>();

						// Medic gets special check to heal tanks
						if (selectedTankType == TANKTYPE.MEDIC)
						{
							// The medic's secondary candidates are teammates that need their
							// secondary refilled.
							playerCandidateTankTiles=getRefillTanks();
						}
						else if (selectedTankType == TANKTYPE.MINESWEEPER)
						{
							// Mines belonging to the other team; if there are none, a random free
							// tile is used so that a target always exists.
							playerCandidateTankTiles = Mine.getOtherTeamMines(this.teamID);

							if (playerCandidateTankTiles.Count == 0)
							{
								playerCandidateTankTiles.Add(Grid.getRandomNonCollidingTile(0, Grid.getNumberTiles() - 1));
							}

						}
						else 
						{
							for (int i = 0; i < playerTankTiles.Count; i++)
							{
								if (this.EnemyTanks.checkIfWithinRadius(playerTankTiles[i], MoveStatus.SECONDARY_ATTACK))
								{
									playerCandidateTankTiles.Add(playerTankTiles[i]);
								}
							}

							if (this.EnemyTanks.checkIfWithinRadius(this.playerCommandCentreTileID, MoveStatus.SECONDARY_ATTACK))
							{
								// A radar's secondary never adds the command centre tiles, so it
								// only considers player tanks.
								if (EnemyTanks.getSelectedTankType() != TANKTYPE.RADAR)
								{
									Int32[] commandCentreTiles = Grid.getBlockIDs(this.playerCommandCentreTileID);

									for (int i = 0; i < commandCentreTiles.Length; i++)
									{
										playerCandidateTankTiles.Add(commandCentreTiles[i]);
									}
								}
							}
						}

						if (playerCandidateTankTiles.Count > 0)
						{
							int randIndex = this.GetRandomInt(0, playerCandidateTankTiles.Count);
							this.TargetTileID = playerCandidateTankTiles[randIndex];

							if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
							{
								EnemyTanks.calculatePath(this.TargetTileID);
							}

							finishedMove = true;
						}

						// random search for a valid target
						if (!finishedMove)
						{
							this.TargetTileID = Grid.getRandomNonCollidingTile(maxSecondaryRad, maxSecondaryRadFront);

							// If too far then repeat
							if (this.EnemyTanks.checkIfWithinRadius(this.TargetTileID, MoveStatus.SECONDARY_ATTACK))
							{
								if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
								{
									EnemyTanks.calculatePath(TargetTileID);
								}
								finishedMove = true;
							}
						}

					}
					else
					{
						finishedMove = false;
						moveStatus = MoveStatus.SECONDARY_ATTACK;
						TargetPosition = Grid.getTilePosition(TargetTileID);
						boundingBoxTarget = playerTanks.getBBComandCentre(TargetTileID);
						TargetTankIndex = -1;
						if (boundingBoxTarget == new BoundingBox())
						{
							boundingBoxTarget = playerTanks.getBBTankInTile(TargetTileID);
							TargetTankIndex = playerTanks.getTankIndexinTile(TargetTileID);
						}
					}
				}
				else if (moveStatus == MoveStatus.PRIMARY_ATTACK)
				{
					if (selectedTankType != TANKTYPE.MINESWEEPER)
					{
						EnemyTanks.StartAnimation("primary");
						EnemyTanks.LookAT(TargetPosition);
					}

					// if radar then get visibility for the player vision...
					if (selectedTankType == TANKTYPE.RADAR)
					{
						EnemyTanks.doRadarPrimaryAttack(TargetPosition);

						// A radar shot fired within distance 20 of the player command centre marks
						// the centre as found, which changes the later selection and move weights.
						Int32 currenttileID = EnemyTanks.GetSelectedTankTile();
						Single distance = Grid.Distance(currenttileID, playerCommandCentreTileID);
						if (distance < 20)
						{
							this.isPlayerCommandCentreFound = true;
						}
					}
					else if (selectedTankType == TANKTYPE.MEDIC)
					{
						EnemyTanks.doMedicPrimaryAttack();
					}
				}
				else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
				{
					if (selectedTankType != TANKTYPE.MINESWEEPER)
					{
						EnemyTanks.StartAnimation("secondary");
						EnemyTanks.LookAT(TargetPosition);
					}

					if (selectedTankType == TANKTYPE.RADAR)
					{
						// doRadarSecondaryAttach returns player tank indices, and each one is
						// disabled on the player Team.
						IList<int> disabledTanks = EnemyTanks.doRadarSecondaryAttach(playerTanks.getTankTiles());

						for (int i = 0; i < disabledTanks.Count; i++)
						{
							playerTanks.disableTank(disabledTanks[i]);
						}
					}
					else if (selectedTankType == TANKTYPE.MEDIC)
					{
						EnemyTanks.doMedicSecondaryAttach();
					}
				}
			}
		}

		/// <summary>
		/// Deathmatch logic
		/// </summary>
		/// <param name="playerTanks"></param>
		private void DOAI_DeathMatch(ref Team playerTanks)
		{
			// Same state machine as DOAI_Strategy, but with no command centre rules: movement
			// chases the nearest player tank, and targeting never adds command centre tiles.
			Int32 nearestTankToEnemy = playerTanks.getNearestTanktoTile(EnemyTanks.GetSelectedTankTile());

			this.NumberOFTanks = EnemyTanks.getNumberofTanks();

			Int32 maxPrimaryRad = EnemyTanks.GetSelectedTankTile() - EnemyTanks.getPrimaryRadius();
			Int32 maxPrimaryRadFront = EnemyTanks.GetSelectedTankTile() + EnemyTanks.getPrimaryRadius();

			Int32 maxSecondaryRad = EnemyTanks.GetSelectedTankTile() - EnemyTanks.getSecondaryRadius();
			Int32 maxSecondaryRadFront = EnemyTanks.GetSelectedTankTile() + EnemyTanks.getSecondaryRadius();

			// Computed once per frame so the selection, the medic weighting and the movement all
			// see the same lists.
			IList<int> hurtTanks = this.getHurtTanks();
			IList<int> scavTanks = this.getRefillTanks();

			TANKTYPE selectedTankType = EnemyTanks.getSelectedTankType();

			if (this.aliveEnemmies.Count > 0)
			{
				#region Selection

				if (this.moveStatus == MoveStatus.SELECT_TANK)
				{
					teamCleanUp();

					IList<int> tanks = new List<int>();

					// Weights are LRLD 2, SRHD 2, MINESWEEPER 1 and RADAR 2; a medic is entered
					// only when getHurtTanks or getRefillTanks is non-empty for the tank selected
					// at that moment.
					for (int i = 0; i < NumberOFTanks; i++)
					{
						if (aliveEnemmies.Contains(i))
						{
							TANKTYPE tankType = EnemyTanks.getTankType(i);

							if (tankType == TANKTYPE.LRLD)
							{
								tanks.Add(i);
								tanks.Add(i);
							}
							else if (tankType == TANKTYPE.SRHD)
							{
								tanks.Add(i);
								tanks.Add(i);
							}
							else if (tankType == TANKTYPE.MINESWEEPER)
							{
								tanks.Add(i);
							}
							else if (tankType == TANKTYPE.RADAR)
							{
								tanks.Add(i);
								tanks.Add(i);
							}
							else if (tankType == TANKTYPE.MEDIC)
							{
								UInt32 hurtCount = (UInt32)hurtTanks.Count;
								UInt32 scavCount = (UInt32)scavTanks.Count;
								UInt32 remainTanks = scavCount + hurtCount;

								if (remainTanks > 0)
								{
									tanks.Add(i);
								}
							}
						}
					}

					// If no tank qualifies, the state stays SELECT_TANK and the lottery is retried
					// on the next frame.
					if (tanks.Count > 0)
					{
						int selectRand = rand1.Next(0, tanks.Count);

						EnemyTanks.setSelectedPlayer(tanks[selectRand]);
						nearestTankToEnemy = playerTanks.getNearestTanktoTile(EnemyTanks.GetSelectedTankTile());

						moveStatus = MoveStatus.SELECT_MOVE;
					}
				}
				else if (moveStatus == MoveStatus.SELECT_MOVE)
				{
					teamCleanUp();

					moveStatus = getRandomMove(ref playerTanks);

					if (moveStatus == MoveStatus.PRIMARY_ATTACK)
					{
						if (EnemyTanks.getPrimaryRadius() > 0)
						{
							moveStatus = MoveStatus.PRIMARY_TARGETTING;
						}
						else
						{
							finishedMove = false;
							TargetPosition = EnemyTanks.getPosition();
							boundingBoxTarget = EnemyTanks.getBoundingBox();
						}
					}

					if (moveStatus == MoveStatus.SECONDARY_ATTACK)
					{
						if (EnemyTanks.getSecondaryRadius() > 0)
						{
							moveStatus = MoveStatus.SECONDARY_TARGETTING;
						}
						else
						{
							finishedMove = false;
							TargetPosition = EnemyTanks.getPosition();
							boundingBoxTarget = EnemyTanks.getBoundingBox();
						}
					}
				}
				#endregion
				#region Move Tank

				else if (moveStatus == MoveStatus.MOVE_TANK)
				{
					// Destination windows centre on the nearest player tank: 8 tile IDs for the
					// attacking types and the minesweeper, 10 for the radar.
					if (selectedTankType == TANKTYPE.LRLD || selectedTankType == TANKTYPE.SRHD)
					{
						MoveSelectedTank(nearestTankToEnemy - 8, nearestTankToEnemy + 8);
					}
					else if (selectedTankType == TANKTYPE.RADAR)
					{
						MoveSelectedTank(nearestTankToEnemy - 10, nearestTankToEnemy + 10);
					}
					else if (selectedTankType == TANKTYPE.MEDIC)
					{
						if (hurtTanks.Count > 0)
						{
							int randIndex = GetRandomInt(0, hurtTanks.Count);
							MoveSelectedTank(hurtTanks[randIndex] - 3, hurtTanks[randIndex] + 3);
						}
						else if (scavTanks.Count > 0)
						{
							int randIndex = GetRandomInt(0, scavTanks.Count);
							MoveSelectedTank(scavTanks[randIndex] - 3, scavTanks[randIndex] + 3);
						}
						else
						{
							MoveSelectedTank(0, Grid.getNumberTiles() - 1);
						}
					}
					else if (selectedTankType == TANKTYPE.MINESWEEPER)
					{
							MoveSelectedTank(nearestTankToEnemy - 8, nearestTankToEnemy + 8);
					}
				}
				#endregion
				#region Primary Targetting

				else if (moveStatus == MoveStatus.PRIMARY_TARGETTING)
				{
					if (!finishedMove)
					{
						IList<int> playerTankTiles = playerTanks.getAliveTankTiles();

						IList<int> playerCandidateTankTiles = new List<int>();
						// Medic gets special check to heal tanks
						if (selectedTankType == TANKTYPE.MEDIC)
						{
							playerCandidateTankTiles = getHurtTanks();
						}
						else if (selectedTankType == TANKTYPE.MINESWEEPER)
						{
							playerCandidateTankTiles = new List<int>();
							playerCandidateTankTiles.Add(Grid.getRandomNonCollidingTile(0, Grid.getNumberTiles() - 1));
						}
						else
						{
							for (int i = 0; i < playerTankTiles.Count; i++)
							{
								// Force an attack on the red tank if possible - overwrites decision engine
								if (this.EnemyTanks.checkIfWithinRadius(playerTankTiles[i], MoveStatus.PRIMARY_ATTACK))
								{
									playerCandidateTankTiles.Add(playerTankTiles[i]);
								}
							}
						}

						// Shoot randomly at valid red tanks
						if (playerCandidateTankTiles.Count > 0)
						{
							int randIndex = this.GetRandomInt(0, playerCandidateTankTiles.Count);
							this.TargetTileID = playerCandidateTankTiles[randIndex];

							if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
							{
								EnemyTanks.calculatePath(TargetTileID);
							}
							finishedMove = true;
						}

						// random search for a valid target
						if (!finishedMove)
						{
							TargetTileID = Grid.getRandomNonCollidingTile(maxPrimaryRad, maxPrimaryRadFront);

							// If too far then repeat
							if (this.EnemyTanks.checkIfWithinRadius(TargetTileID, MoveStatus.PRIMARY_ATTACK))
							{
								if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
								{
									EnemyTanks.calculatePath(TargetTileID);
								}
								finishedMove = true;
							}
						}
					}
					else
					{
						finishedMove = false;
						moveStatus = MoveStatus.PRIMARY_ATTACK;
						TargetPosition = Grid.getTilePosition(TargetTileID);
						// The command centre lookup comes first, as in the other modes; when it
						// returns the default box, the tank occupying the tile is used.
						boundingBoxTarget = playerTanks.getBBComandCentre(TargetTileID);
						TargetTankIndex = -1;
						if (boundingBoxTarget == new BoundingBox())
						{
							boundingBoxTarget = playerTanks.getBBTankInTile(TargetTileID);
							TargetTankIndex = playerTanks.getTankIndexinTile(TargetTileID);
						}
					}
				}
				#endregion
				#region Secondary Targetting

				else if (moveStatus == MoveStatus.SECONDARY_TARGETTING)
				{
					if (finishedMove == false)
					{
						IList<int> playerTankTiles = playerTanks.getAliveTankTiles();

						IList<int> playerCandidateTankTiles = new List<int>();

						// Medic gets special check to heal tanks
						if (selectedTankType == TANKTYPE.MEDIC)
						{
							playerCandidateTankTiles = getRefillTanks();
						}
						else if (selectedTankType == TANKTYPE.MINESWEEPER)
						{
							playerCandidateTankTiles = Mine.getOtherTeamMines(this.teamID);

							if (playerCandidateTankTiles.Count == 0)
							{
							    playerCandidateTankTiles.Add(Grid.getRandomNonCollidingTile(0, Grid.getNumberTiles() - 1));
							}
						}

						else
						{
							for (int i = 0; i < playerTankTiles.Count; i++)
							{
								if (this.EnemyTanks.checkIfWithinRadius(playerTankTiles[i], MoveStatus.SECONDARY_ATTACK))
								{
									playerCandidateTankTiles.Add(playerTankTiles[i]);
								}
							}
						}

						if (playerCandidateTankTiles.Count > 0)
						{
							int randIndex = this.GetRandomInt(0, playerCandidateTankTiles.Count);
							this.TargetTileID = playerCandidateTankTiles[randIndex];

							if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
							{
								EnemyTanks.calculatePath(this.TargetTileID);
							}

							finishedMove = true;
						}

						// random search for a valid target
						if (!finishedMove)
						{
							this.TargetTileID = Grid.getRandomNonCollidingTile(maxSecondaryRad, maxSecondaryRadFront);

							// If too far then repeat
							if (this.EnemyTanks.checkIfWithinRadius(this.TargetTileID, MoveStatus.SECONDARY_ATTACK))
							{
								if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
								{
									EnemyTanks.calculatePath(TargetTileID);
								}
								finishedMove = true;
							}
						}

					}
					else
					{
						finishedMove = false;
						moveStatus = MoveStatus.SECONDARY_ATTACK;
						TargetPosition = Grid.getTilePosition(TargetTileID);
						boundingBoxTarget = playerTanks.getBBComandCentre(TargetTileID);
						TargetTankIndex = -1;
						if (boundingBoxTarget == new BoundingBox())
						{
							boundingBoxTarget = playerTanks.getBBTankInTile(TargetTileID);
							TargetTankIndex = playerTanks.getTankIndexinTile(TargetTileID);
						}
					}
				}
				#endregion
				#region Primary Attack

				else if (moveStatus == MoveStatus.PRIMARY_ATTACK)
				{
					if (selectedTankType != TANKTYPE.MINESWEEPER)
					{
						EnemyTanks.StartAnimation("primary");
						EnemyTanks.LookAT(TargetPosition);
					}

					// if radar then get visibility for the player vision...
					if (selectedTankType == TANKTYPE.RADAR)
					{
						EnemyTanks.doRadarPrimaryAttack(TargetPosition);
					}
					else if (selectedTankType == TANKTYPE.MEDIC)
					{
						EnemyTanks.doMedicPrimaryAttack();
					}
				}
				#endregion
				#region Secondary Attack

				else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
				{
					if (selectedTankType != TANKTYPE.MINESWEEPER)
					{
						EnemyTanks.StartAnimation("secondary");
						EnemyTanks.LookAT(TargetPosition);
					}

					if (selectedTankType == TANKTYPE.RADAR)
					{
						IList<int> disabledTanks = EnemyTanks.doRadarSecondaryAttach(playerTanks.getTankTiles());

						for (int i = 0; i < disabledTanks.Count; i++)
						{
							playerTanks.disableTank(disabledTanks[i]);
						}
					}
					else if (selectedTankType == TANKTYPE.MEDIC)
					{
						EnemyTanks.doMedicSecondaryAttach();
					}
				}
				#endregion
			}
		}

		/// <summary>
		/// Capture the Flag AI logic
		/// </summary>
		/// <param name="playerTanks"></param>
		private void DOAI_CaptureFlag(ref Team playerTanks)
		{
			// Each frame the routine also finds the player cap tower nearest to the selected tank,
			// which the movement rules use.
			Int32 Tiletank = EnemyTanks.GetSelectedTankTile();
			Int32 nearestTankToEnemy = playerTanks.getNearestTanktoTile(Tiletank);
			Int32 nearestCapTowerTileID = playerTanks.getNearestFlagToTile(Tiletank);

			this.NumberOFTanks = EnemyTanks.getNumberofTanks();

			Int32 maxPrimaryRad = EnemyTanks.GetSelectedTankTile() - EnemyTanks.getPrimaryRadius();
			Int32 maxPrimaryRadFront = EnemyTanks.GetSelectedTankTile() + EnemyTanks.getPrimaryRadius();

			Int32 maxSecondaryRad = EnemyTanks.GetSelectedTankTile() - EnemyTanks.getSecondaryRadius();
			Int32 maxSecondaryRadFront = EnemyTanks.GetSelectedTankTile() + EnemyTanks.getSecondaryRadius();

			IList<int> hurtTanks = this.getHurtTanks();
			IList<int> scavTanks = this.getRefillTanks();

			TANKTYPE selectedTankType = EnemyTanks.getSelectedTankType();

			if (aliveEnemmies.Count > 0)
			{
				#region AI Tank Selection

				if (moveStatus == MoveStatus.SELECT_TANK)
				{
					teamCleanUp ();

					IList<int> tanks = new List<int>();

					// Weights are LRLD 3, SRHD 3 and 1 for each of the other types, so the
					// attacking tanks take most turns.
					for (int i = 0; i < NumberOFTanks; i++)
					{
						if (aliveEnemmies.Contains(i))
						{
							TANKTYPE tankType = EnemyTanks.getTankType(i);

							if (tankType == TANKTYPE.LRLD)
							{
								tanks.Add(i);
								tanks.Add(i);
								tanks.Add(i);
							}
							else if (tankType == TANKTYPE.SRHD)
							{
								tanks.Add(i);
								tanks.Add(i);
								tanks.Add(i);
							}
							else if (tankType == TANKTYPE.MINESWEEPER)
							{
								tanks.Add(i);
							}
							else if (tankType == TANKTYPE.RADAR)
							{
								tanks.Add(i);
							}
							else if (tankType == TANKTYPE.MEDIC)
							{
								tanks.Add(i);
							}
						}
					}

					int selectRand = rand1.Next(0, tanks.Count);
					EnemyTanks.setSelectedPlayer(tanks[selectRand]);

					moveStatus = MoveStatus.SELECT_MOVE;
				}
				else if (moveStatus == MoveStatus.SELECT_MOVE)
				{
					teamCleanUp ();

					// Uses the capture-the-flag move table, which also counts player towers in
					// range.
					moveStatus = getRandomMove_CaptureFlag(ref playerTanks);

					if (moveStatus == MoveStatus.PRIMARY_ATTACK)
					{
						if (EnemyTanks.getPrimaryRadius() > 0)
						{
							moveStatus = MoveStatus.PRIMARY_TARGETTING;
						}
						else
						{
							finishedMove = false;
							TargetPosition = EnemyTanks.getPosition();
							boundingBoxTarget = EnemyTanks.getBoundingBox();
						}
					}

					if (moveStatus == MoveStatus.SECONDARY_ATTACK)
					{
						if (EnemyTanks.getSecondaryRadius() > 0)
						{
							moveStatus = MoveStatus.SECONDARY_TARGETTING;
						}
						else
						{
							finishedMove = false;
							TargetPosition = EnemyTanks.getPosition();
							boundingBoxTarget = EnemyTanks.getBoundingBox();
						}
					}
				}
				#endregion
				#region AI Movement Rule

				else if (moveStatus == MoveStatus.MOVE_TANK)
				{
					// Non-minesweepers close in on the nearest player tower. Within distance 50
					// they pick a tile within 6 of it, otherwise within 20. For example, a tower
					// at tile 400 with the tank 70 away gives a destination between 380 and 420.
					if (selectedTankType != TANKTYPE.MINESWEEPER)
					{
						if (Grid.Distance(Tiletank, nearestCapTowerTileID) < 50.0f)
						{
							MoveSelectedTank(nearestCapTowerTileID - 6, nearestCapTowerTileID + 6);
						}
						else
						{
							MoveSelectedTank(nearestCapTowerTileID - 20, nearestCapTowerTileID + 20);
						}
					}
					else
					{
						// The minesweeper instead guards one of its own cap towers, chosen at
						// random, using the same 50-distance rule.
						Int32 randTower = JaltaTro.Grid.GetRandomInt(0, EnemyTanks.getNumberCapTowers());
						Int32 MineTile = EnemyTanks.getCapTowerTile(randTower);

						if (Grid.Distance(Tiletank, MineTile) < 50.0f)
						{
							MoveSelectedTank(MineTile - 6, MineTile + 6);
						}
						else
						{
							MoveSelectedTank(MineTile - 20, MineTile + 20);
						}
					}
				}
				#endregion
				#region AI Primary Radius

				else if (moveStatus == MoveStatus.PRIMARY_TARGETTING)
				{
					if (finishedMove == false)
					{
						IList<int> playerTankTiles = playerTanks.getAliveTankTiles();
						IList<int> playerTowerTiles = playerTanks.getAliveTowers();

						IList<int> playerCandidateTankTiles = new List<int>();
						// Medic gets special check to heal tanks
						if (selectedTankType == TANKTYPE.MEDIC)
						{
							playerCandidateTankTiles = getHurtTanks();
						}
						else if (selectedTankType == TANKTYPE.MINESWEEPER)
						{

							// The minesweeper picks a free tile within 10 tile IDs of a random
							// tower of its own.
							Int32 randTower = JaltaTro.Grid.GetRandomInt(0, EnemyTanks.getNumberCapTowers());
							Int32 MineTile = EnemyTanks.getCapTowerTile(randTower);

							playerCandidateTankTiles = new List<int>();
							playerCandidateTankTiles.Add(Grid.getRandomNonCollidingTile(MineTile - 10, MineTile + 10));
						}
						else 
						{
							for (int i = 0; i < playerTankTiles.Count; i++)
							{
								// Force an attack on the red tank if possible - overwrites decision engine
								if (this.EnemyTanks.checkIfWithinRadius(playerTankTiles[i], MoveStatus.PRIMARY_ATTACK))
								{
									playerCandidateTankTiles.Add(playerTankTiles[i]);
								}
							}

							// Each tower in range is added 3 times. For example, 2 tanks and 1
							// tower in range give 5 entries, and the tower is drawn 3 times in 5.
							for (int i = 0; i < playerTowerTiles.Count; i++)
							{
								// Force an attack on the red tower if possible - overwrites decision engine
								if (this.EnemyTanks.checkIfWithinRadius(playerTowerTiles[i], MoveStatus.PRIMARY_ATTACK))
								{
									playerCandidateTankTiles.Add(playerTowerTiles[i]);
									playerCandidateTankTiles.Add(playerTowerTiles[i]);
									playerCandidateTankTiles.Add(playerTowerTiles[i]);
								}
							}
						}

						// Shoot randomly at valid red tanks
						if (playerCandidateTankTiles.Count > 0)
						{
							int randIndex = this.GetRandomInt(0, playerCandidateTankTiles.Count);
							this.TargetTileID = playerCandidateTankTiles[randIndex];

							if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
							{
								EnemyTanks.calculatePath(TargetTileID);
							}
							finishedMove = true;
						}

						// random search for a valid target
						if (!finishedMove)
						{
							TargetTileID = Grid.getRandomNonCollidingTile(maxPrimaryRad, maxPrimaryRadFront);

							// If too far then repeat
							if (this.EnemyTanks.checkIfWithinRadius(TargetTileID, MoveStatus.PRIMARY_ATTACK))
							{
								if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
								{
									EnemyTanks.calculatePath(TargetTileID);
								}
								finishedMove = true;
							}
						}
					}
					else
					{
						finishedMove = false;
						moveStatus = MoveStatus.PRIMARY_ATTACK;
						TargetPosition = Grid.getTilePosition(TargetTileID);
						// The lookup cascades: command centre, then cap tower, then tank. Each
						// later lookup runs only while the box is still the default sentinel.
						boundingBoxTarget = playerTanks.getBBComandCentre(TargetTileID);
						TargetCapTowerIndex = -1;
						// if no command centre - find a cap tower
						if (boundingBoxTarget == new BoundingBox())
						{
							boundingBoxTarget = playerTanks.getBBCapTowers(TargetTileID);
							TargetCapTowerIndex = playerTanks.getCapTowerIndexInTile(TargetTileID);
						}
						// The tank index is cleared only after the tower step, so a tower hit
						// keeps TargetTankIndex at -1 and enemyUpdate routes the damage to the
						// tower.
						TargetTankIndex = -1;
						if (boundingBoxTarget == new BoundingBox())
						{
							boundingBoxTarget = playerTanks.getBBTankInTile(TargetTileID);
							TargetTankIndex = playerTanks.getTankIndexinTile(TargetTileID);
						}
					}
				}
				#endregion
				#region AI Secondary Radius

				else if (moveStatus == MoveStatus.SECONDARY_TARGETTING)
				{
					if (finishedMove == false)
					{
						IList<int> playerTankTiles = playerTanks.getAliveTankTiles();
						IList<int> playerTowerTiles = playerTanks.getAliveTowers();

						IList<int> playerCandidateTankTiles = new List<int>();

						// Medic gets special check to heal tanks
						if (selectedTankType == TANKTYPE.MEDIC)
						{
							playerCandidateTankTiles = getRefillTanks();
						}
						else if (selectedTankType == TANKTYPE.MINESWEEPER)
						{
							// Mines of the other team are the targets; with none, a random free
							// tile anywhere on the map is used.
							playerCandidateTankTiles = Mine.getOtherTeamMines(this.teamID);

							if (playerCandidateTankTiles.Count == 0)
							{
							    playerCandidateTankTiles.Add(Grid.getRandomNonCollidingTile(0, Grid.getNumberTiles() - 1));
							}
						}
						else 
						{
							for (int i = 0; i < playerTankTiles.Count; i++)
							{
								if (this.EnemyTanks.checkIfWithinRadius(playerTankTiles[i], MoveStatus.SECONDARY_ATTACK))
								{
									playerCandidateTankTiles.Add(playerTankTiles[i]);
								}
							}

							// Towers within secondary range also get triple weight; unlike the
							// search-and-destroy rule, the radar is not excluded here.
							for (int i = 0; i < playerTowerTiles.Count; i++)
							{
								if (this.EnemyTanks.checkIfWithinRadius(playerTowerTiles[i], MoveStatus.SECONDARY_ATTACK))
								{
									playerCandidateTankTiles.Add(playerTowerTiles[i]);
									playerCandidateTankTiles.Add(playerTowerTiles[i]);
									playerCandidateTankTiles.Add(playerTowerTiles[i]);
								}
							}
						}

						if (playerCandidateTankTiles.Count > 0)
						{
							int randIndex = this.GetRandomInt(0, playerCandidateTankTiles.Count);
							this.TargetTileID = playerCandidateTankTiles[randIndex];

							if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
							{
								EnemyTanks.calculatePath(this.TargetTileID);
							}

							finishedMove = true;
						}

						// random search for a valid target
						if (!finishedMove)
						{
							this.TargetTileID = Grid.getRandomNonCollidingTile(maxSecondaryRad, maxSecondaryRadFront);

							// If too far then repeat
							if (this.EnemyTanks.checkIfWithinRadius(this.TargetTileID, MoveStatus.SECONDARY_ATTACK))
							{
								if (EnemyTanks.getSelectedTankType() == TANKTYPE.MINESWEEPER)
								{
									EnemyTanks.calculatePath(TargetTileID);
								}
								finishedMove = true;
							}
						}

					}
					else
					{
						finishedMove = false;
						moveStatus = MoveStatus.SECONDARY_ATTACK;
						TargetPosition = Grid.getTilePosition(TargetTileID);
						// Same three-step lookup as in primary targeting.
						boundingBoxTarget = playerTanks.getBBComandCentre(TargetTileID);
						TargetCapTowerIndex = -1;
						// if no command centre - find a cap tower
						if (boundingBoxTarget == new BoundingBox())
						{
							boundingBoxTarget = playerTanks.getBBCapTowers(TargetTileID);
							TargetCapTowerIndex = playerTanks.getCapTowerIndexInTile(TargetTileID);
						}
						TargetTankIndex = -1;
						if (boundingBoxTarget == new BoundingBox())
						{
							boundingBoxTarget = playerTanks.getBBTankInTile(TargetTileID);
							TargetTankIndex = playerTanks.getTankIndexinTile(TargetTileID);
						}
					}
				}
				#endregion
				#region AI Primary Attack

				else if (moveStatus == MoveStatus.PRIMARY_ATTACK)
				{
					if (selectedTankType != TANKTYPE.MINESWEEPER)
					{
						EnemyTanks.StartAnimation("primary");
						EnemyTanks.LookAT(TargetPosition);
					}

					// if radar then get visibility for the player vision...
					if (selectedTankType == TANKTYPE.RADAR)
					{
						EnemyTanks.doRadarPrimaryAttack(TargetPosition);
					}
					else if (selectedTankType == TANKTYPE.MEDIC)
					{
						EnemyTanks.doMedicPrimaryAttack();
					}
				}
				#endregion
				#region AI Secondary Attack

				else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
				{
					if (selectedTankType != TANKTYPE.MINESWEEPER)
					{
						EnemyTanks.StartAnimation("secondary");
						EnemyTanks.LookAT(TargetPosition);
					}

					if (selectedTankType == TANKTYPE.RADAR)
					{
						// Every player tank index the radar returns is disabled.
						IList<int> disabledTanks = EnemyTanks.doRadarSecondaryAttach(playerTanks.getTankTiles());

						for (int i = 0; i < disabledTanks.Count; i++)
						{
							playerTanks.disableTank(disabledTanks[i]);
						}
					}
					else if (selectedTankType == TANKTYPE.MEDIC)
					{
						EnemyTanks.doMedicSecondaryAttach();
					}
				}
				#endregion
			}
		}

		/// <summary>
		/// Resets the Animations etc
		/// </summary>
		private void teamCleanUp()
		{
			// Called at the start of SELECT_TANK and SELECT_MOVE, so each new decision starts from
			// a tank with no path and an idle animation. The medic clean-up is keyed on the state
			// current at the time of the call.
			EnemyTanks.clearPath();

			if (EnemyTanks.getSelectedTankType() == TANKTYPE.MEDIC)
			{
				if (moveStatus == MoveStatus.PRIMARY_ATTACK)
				{
					EnemyTanks.doMedicPrimaryAttackCleanUp();
				}
				else if (moveStatus == MoveStatus.SECONDARY_ATTACK)
				{
					EnemyTanks.doMedicSecondaryAttackCleanUp();
				}
			}
            // The animation wait is reset before idle starts, and resetTankToTile runs last, after
            // the path has been cleared.
            EnemyTanks.resetWaitForAnimationEnd();
			EnemyTanks.StartAnimation("idle");
			

			EnemyTanks.resetTankToTile();
		}

		/// <summary>
		/// Move the tank to a random position.
		/// </summary>
		/// <param name="startTile"></param>
		/// <param name="endTile"></param>
		public void MoveSelectedTank(int startTile, int endTile)
		{
			// Clamps the window to valid tile IDs. For example, a centre of 3 with ±6 asks for -3
			// to 9, which becomes 0 to 9; the upper end is capped at getNumberTiles() - 1.
			startTile = Math.Max(startTile, 0);
			endTile = Math.Min(endTile, Grid.getNumberTiles() - 1);

			IList<int> playerTankTiles = new List<int>();

			// The fuel test runs on every frame, including frames while the tank is travelling, so
			// if getFuel falls to 0.05 or below at any point, the else branch ends the move.
			if (EnemyTanks.getFuel() > 0.05f)
			{
				// Only the first frame of a move picks a destination, computes its path and
				// charges 0.05 fuel; later frames only advance along the path.
				if (!finishedMove)
				{
					Int32 rand = Grid.getRandomNonCollidingTile(startTile, endTile);
					EnemyTanks.calculatePath(rand);
					EnemyTanks.setFuel(EnemyTanks.getSelectedTank(), -0.05f);

					finishedMove = true;
				}

				// moveAITank returns true on the frame the tank reaches the end of its path.
				bool tankMoveEnded = EnemyTanks.moveAITank();

				Int32 currenttileID = EnemyTanks.GetSelectedTankTile();
				// Any move that ends up within distance 10 of the player command centre tile marks
				// it as found; this check runs in every game mode.
				Single distance = Grid.Distance(currenttileID, playerCommandCentreTileID);
				if (distance < 10)
				{
					this.isPlayerCommandCentreFound = true;
				}


				if (tankMoveEnded)
				{
					// On arrival the flag is cleared so that the next move picks a new
					// destination, and the usual coin flip decides the next state.
					finishedMove = false;
					int randMove = this.GetRandomInt(0, 2);

					if (randMove == 1)
					{
						moveStatus = MoveStatus.SELECT_TANK;
					}
					else
					{
						moveStatus = MoveStatus.SELECT_MOVE;
					}

				}
			}
			else
			{
				// Without enough fuel the tank gives up the move: setFuel is called with no
				// arguments and the coin flip picks the next state.
				EnemyTanks.setFuel();
				finishedMove = false;

				int randMove = this.GetRandomInt(0, 2);

				if (randMove == 1)
				{
					moveStatus = MoveStatus.SELECT_TANK;
				}
				else
				{
					moveStatus = MoveStatus.SELECT_MOVE;
				}
			}
		}

		/// <summary>
		/// Is the level complete? Check if one team has lost all tanks/command center and declare winner.
		/// </summary>
		/// <returns></returns>
		public bool isLevelOverPlayerWins()
		{

			// The aliveEnemmies list is only as fresh as the last Update. The player wins death
			// match only when no tank is either active or disabled.
			if (gameType == GAMETYPE.DEATH_MATCH)
			{
				Boolean endGame = false;

				int disabledTanks = EnemyTanks.getDisabledTanks().Count;

				if ((aliveEnemmies.Count + disabledTanks) == 0)
				{
					endGame = true;
				}

				return endGame;
			}
			else if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
			{
				if (EnemyTanks.getCommandCentreCurrentHealth() <= 0)
				{
					return true;
				}
			}
			else if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
			{
				if (EnemyTanks.getNumberCapTowersRemaining() <= 0)
				{
					return true;
				}
			}

			// TUTORIAL, and any mode whose condition is not yet met, reports no win.
			return false;
		}

		/// <summary>
		/// Gets tile height of the tank - not actually used?
		/// </summary>
		/// <param name="TileID"></param>
		/// <returns></returns>
		public float getHeightatTile(int TileID)
		{
			// A tile with no tank gives a default BoundingBox, so the method then returns 0.
			BoundingBox bbTank = EnemyTanks.getBBTankInTile(TileID);
			return bbTank.Max.Y;
		}

		/// <summary>
		/// Draw the enemy tanks.
		/// </summary>
		/// <param name="gameTime"></param>
		/// <param name="camPosition"></param>
		public void Draw(GameTime gameTime, Vector3 camPosition)
		{
			// Order matters for layering: decals first, then the tank models, then the health bars
			// on top.
			EnemyTanks.drawDecals();
			EnemyTanks.draw(gameTime, Graphics_Settings.ShaderTechnique, camPosition, true);

			EnemyTanks.DrawHealthBar(gameTime, camPosition);
		}

		/// <summary>
		/// Deletes the memcolliding tiles.
		/// </summary>
		public void disposeTankTiles()
		{
			// Forwards to resetTankTiles on the Team.
			EnemyTanks.resetTankTiles();
		}

		/// <summary>
		/// Draw the tank shadow.
		/// </summary>
		public void DrawShadow()
		{
			EnemyTanks.drawShadow(true);
		}

		/// <summary>
		/// Draw the particles.
		/// </summary>
		/// <param name="camPos"></param>
		public void DrawParticles(Vector3 camPos)
		{
			EnemyTanks.drawParticles(camPos, true);
		}

		/// <summary>
		/// Draw the tank projectiles.
		/// </summary>
		/// <param name="gameTime"></param>
		/// <param name="camPos"></param>
		public void DrawProjectile(GameTime gameTime, Vector3 camPos)
		{
			EnemyTanks.drawProjectiles(gameTime, camPos, true);
		}

		/// <summary>
		/// Draw the HUD
		/// </summary>
		/// <param name="spriteBatch"></param>
		/// <param name="SF"></param>
		/// <param name="yOffsetValue"></param>
		public void DrawHUD(SpriteBatch spriteBatch, SpriteFont SF, int yOffsetValue)
		{
			// One offset vector is reused for every minimap label and icon.
			Vector2 HUDStringOffset = new Vector2();

			float averageX = Terrain.getAverageVerticesX();
			float averageZ = Terrain.getAverageVerticesZ();
			float wHmap = Terrain.getWidhtHeight();

			if (gameType == GAMETYPE.SEARCH_AND_DESTROY)
			{
				float currentHealthCommandCenter = this.EnemyTanks.getCommandCentreCurrentHealth();
				float commandCenterHealth = this.EnemyTanks.getCommandCentreHealth();
				// Health is shown as up to 5 icons, and icon i appears while the current health is
				// at least i fifths of the maximum. For example, with a maximum of 100 and 45
				// remaining, the thresholds 0, 20 and 40 pass and 60 fails, so 3 icons are drawn.
				// A health of 0 still draws the first icon.
				float commandCenterHealthDecrement = commandCenterHealth / 5.0f;

				Vector2 healthIconArraryStart = new Vector2(1073, 570);

				// Each yOffsetValue step moves the icon row down 47 pixels; icons sit 40 pixels
				// apart.
				healthIconArraryStart.Y += 47 * yOffsetValue;

				for (int i = 0; i < 5; i++)
				{
					if (currentHealthCommandCenter >= commandCenterHealthDecrement*i)
					{
						spriteBatch.Draw(HUDHealthSmallIcon,
							healthIconArraryStart,
							Color.White);

						healthIconArraryStart.X += 40;
					}
					else
					{
						break;
					}
				}

				for (int i = 0; i < this.EnemyTanks.getNumberofTanks(); i++)
				{
					if (this.EnemyTanks.getTankStatus(i) != TANKSTATUS.DEAD)
					{
						Vector3 enemypos = this.EnemyTanks.getPosition(i);
						if (JaltaTro.Terrain.isVisible(enemypos))
						{

							// World position to minimap position: Y = 196 + 196 × (-(averageX × X)
							// / wHmap) + 490, and X = 196 × (averageZ × Z / wHmap) + 30. For
							// example, with averageX = averageZ = 1, wHmap = 100 and a tank at X =
							// -50, Z = 50, the label lands at (128, 784).
							float convX = -(averageX * enemypos.X);
							float Height = wHmap;
							float Y = convX / Height;

							HUDStringOffset.Y = hudWidth + hudWidth * Y;

							HUDStringOffset.Y += 490;

							convX = averageZ * enemypos.Z;
							Height = wHmap;
							float deciX = convX / Height;

							HUDStringOffset.X = hudHeight * deciX;

							HUDStringOffset.X += 30;

							// Labels count from 1, so tank index 0 shows as "1".
							int j = i + 1;

							spriteBatch.DrawString(SF, j.ToString(), HUDStringOffset, Color.Purple);
						}
					}
				}
			}
			else if (gameType == GAMETYPE.CAPTURE_THE_FLAG)
			{
				Vector2 IconArraryStart = new Vector2(1073, 570);

				IconArraryStart.Y += 47 * yOffsetValue;

				// Icons reflect only the count of remaining towers, not which ones fell. For
				// example, 3 towers with 1 remaining draw a flag followed by two death icons.
				int numberTowersRemaining = EnemyTanks.getNumberCapTowersRemaining();
				for (int i = 0; i < EnemyTanks.getNumberCapTowers(); i++)
				{
					if (i >= numberTowersRemaining)
					{
						spriteBatch.Draw(HUDTankSmallDeathIcon,
							IconArraryStart,
							Color.White);
					}
					else
					{
						spriteBatch.Draw(HUDFlagSmallIcon,
							IconArraryStart,
							Color.White);
					}
					IconArraryStart.X += 40;
				}

				// Plot minimap icons
				IList<Vector3> positions = EnemyTanks.getPositionCapTowersRemaining();
				for (int i = 0; i < positions.Count; i++)
				{
					float convX = -(averageX * positions[i].X);
					float Height = wHmap;
					float Y = convX / Height;

					HUDStringOffset.Y = hudWidth + hudWidth * Y;

					HUDStringOffset.Y += 490;

					convX = averageZ * positions[i].Z;
					Height = wHmap;
					float deciX = convX / Height;

					HUDStringOffset.X = hudHeight * deciX;

					HUDStringOffset.X += 30;

					spriteBatch.Draw(HUDCapTowerMinimap, HUDStringOffset, Color.White);
				}
				

				for (int i = 0; i < this.EnemyTanks.getNumberofTanks(); i++)
				{
					if (this.EnemyTanks.getTankStatus(i) != TANKSTATUS.DEAD)
					{
						Vector3 enemypos = this.EnemyTanks.getPosition(i);
						if (JaltaTro.Terrain.isVisible(enemypos))
						{

							float convX = -(averageX * enemypos.X);
							float Height = wHmap;
							float Y = convX / Height;

							HUDStringOffset.Y = hudWidth + hudWidth * Y;

							HUDStringOffset.Y += 490;

							convX = averageZ * enemypos.Z;
							Height = wHmap;
							float deciX = convX / Height;

							HUDStringOffset.X = hudHeight * deciX;

							HUDStringOffset.X += 30;

							int j = i + 1;

							spriteBatch.DrawString(SF, j.ToString(), HUDStringOffset, Color.Purple);
						}
					}
				}
			}
			else if (gameType == GAMETYPE.DEATH_MATCH)
			{
				Vector2 IconArraryStart = new Vector2(1073, 570);

				IconArraryStart.Y += 47 * yOffsetValue;

				// Icons are drawn by count, alive first. Unlike the other modes, the minimap
				// labels here skip the Terrain.isVisible check, so every living enemy tank is
				// shown.
				int numberTanksRemaining = this.EnemyTanks.getNumberAliveTanks();

				for (int i = 0; i < this.EnemyTanks.getNumberofTanks(); i++)
				{
					if (i >= numberTanksRemaining)
					{
						spriteBatch.Draw(HUDTankSmallDeathIcon,
							IconArraryStart,
							Color.White);
					}
					else
					{
						spriteBatch.Draw(HUDTankSmallIcon,
							IconArraryStart,
							Color.White);
					}
					IconArraryStart.X += 40;

					if (this.EnemyTanks.getTankStatus(i) != TANKSTATUS.DEAD)
					{
						Vector3 enemypos = this.EnemyTanks.getPosition(i);

						float convX = -(averageX * enemypos.X);
						float Height = wHmap;
						float Y = convX / Height;

						HUDStringOffset.Y = hudWidth + hudWidth * Y;

						HUDStringOffset.Y += 490;

						convX = averageZ * enemypos.Z;
						Height = wHmap;
						float deciX = convX / Height;

						HUDStringOffset.X = hudHeight * deciX;

						HUDStringOffset.X += 30;

						int j = i + 1;

						spriteBatch.DrawString(SF, j.ToString(), HUDStringOffset, Color.Purple);
					}
				}
			}
			else if (gameType == GAMETYPE.TUTORIAL)
			{
				// The tutorial has no status icons, only the labels for visible tanks.
				for (int i = 0; i < this.EnemyTanks.getNumberofTanks(); i++)
				{
					if (this.EnemyTanks.getTankStatus(i) != TANKSTATUS.DEAD)
					{
						Vector3 enemypos = this.EnemyTanks.getPosition(i);
						if (JaltaTro.Terrain.isVisible(enemypos))
						{

							float convX = -(averageX * enemypos.X);
							float Height = wHmap;
							float Y = convX / Height;

							HUDStringOffset.Y = hudWidth + hudWidth * Y;

							HUDStringOffset.Y += 490;

							convX = averageZ * enemypos.Z;
							Height = wHmap;
							float deciX = convX / Height;

							HUDStringOffset.X = hudHeight * deciX;

							HUDStringOffset.X += 30;

							int j = i + 1;

							spriteBatch.DrawString(SF, j.ToString(), HUDStringOffset, Color.Purple);
						}
					}
				}
			}

		}

		/// <summary>
		/// Get random move type for an AI tank
		/// </summary>
		/// <param name="playerTanks"></param>
		/// <returns></returns>
		private MoveStatus getRandomMove(ref Team playerTanks)
		{
			// SELECT_TANK is always one candidate, so any tank may give up its turn. "Danger"
			// means player tanks within the primary radius and "safety" those within the secondary
			// radius.
			IList<MoveStatus> candidateMoves = new List<MoveStatus>();
			candidateMoves.Add(MoveStatus.SELECT_TANK);

			TANKTYPE selected = this.EnemyTanks.getSelectedTankType();
			Int32 tileID = this.EnemyTanks.GetSelectedTankTile();

			IList<int> tankDangerTiles = playerTanks.getTanksInRadius(tileID, this.EnemyTanks.getPrimaryRadius());
			IList<int> tankSafteyTiles = playerTanks.getTanksInRadius(tileID, this.EnemyTanks.getSecondaryRadius());


			switch (selected)
			{
				case TANKTYPE.LRLD:
					{
						
						// For LRLD and SRHD, a target in range triples that attack's weight. For
						// example, a player tank in primary range only gives [SELECT, P, P, P, S,
						// MOVE], so a primary attack is chosen half the time.
						if (tankDangerTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}
						else
						{
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}

						if (tankSafteyTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}
						else
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}

						candidateMoves.Add(MoveStatus.MOVE_TANK);
						
					}
					break;
				case TANKTYPE.SRHD:
					{
						if (tankDangerTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}
						else
						{
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}

						if (tankSafteyTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}
						else
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}

						candidateMoves.Add(MoveStatus.MOVE_TANK);
						
					}
					break;
				case TANKTYPE.RADAR:
					{
						// Once the centre is found, the radar moves less often (2 entries) and its
						// attacks weigh 2 when targets are in range. Before that, movement
						// dominates with 4 entries, and the secondary is entered only when a tank
						// is in secondary range.
						if (this.isPlayerCommandCentreFound)
						{
							candidateMoves.Add(MoveStatus.MOVE_TANK);
							candidateMoves.Add(MoveStatus.MOVE_TANK);
							
							if (tankSafteyTiles.Count > 0)
							{
								candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
								candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							}
							else
							{
								candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							}

							if (tankDangerTiles.Count > 0)
							{
								candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
								candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							}
							else
							{
								candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							}
						}
						else
						{

							candidateMoves.Add(MoveStatus.MOVE_TANK);
							candidateMoves.Add(MoveStatus.MOVE_TANK);
							candidateMoves.Add(MoveStatus.MOVE_TANK);
							candidateMoves.Add(MoveStatus.MOVE_TANK);
							if (tankSafteyTiles.Count > 0)
							{
								candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							}

							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}
					}
					break;
				case TANKTYPE.MEDIC:
					{
						// The medic attacks only when there is work: the primary needs a hurt
						// teammate and the secondary one that needs a refill.
						candidateMoves.Add(MoveStatus.MOVE_TANK);

						IList<int> hurtTanks = getHurtTanks();
						if (hurtTanks.Count > 0)
						{
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}


						hurtTanks = getRefillTanks();
						if (hurtTanks.Count > 0)
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}
					}
					break;
				case TANKTYPE.MINESWEEPER:
					{
						// Fixed table of 5 entries, in which the minesweeper chooses its primary 2
						// times in 5.
						candidateMoves.Add(MoveStatus.MOVE_TANK);

						candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);

						candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
					}
					break;
			}

			// Any other tank type reaches this line with only SELECT_TANK in the list, so it
			// always passes its turn.
			Int32 randCandidate = GetRandomInt(0, candidateMoves.Count);

			return candidateMoves[randCandidate];
		}

		/// <summary>
		/// Get random move type for an AI tank - Capture the flag version
		/// </summary>
		/// <param name="playerTanks"></param>
		/// <returns></returns>
		private MoveStatus getRandomMove_CaptureFlag(ref Team playerTanks)
		{
			IList<MoveStatus> candidateMoves = new List<MoveStatus>();
			candidateMoves.Add(MoveStatus.SELECT_TANK);

			TANKTYPE selected = this.EnemyTanks.getSelectedTankType();
			Int32 tileID = this.EnemyTanks.GetSelectedTankTile();

			// Adds player towers in each radius to the tank counts used by getRandomMove.
			IList<int> tankDangerTiles = playerTanks.getTanksInRadius(tileID, this.EnemyTanks.getPrimaryRadius());
			IList<int> towerDangerTiles = playerTanks.getTowersInRadius(tileID, this.EnemyTanks.getPrimaryRadius());

			IList<int> tankSafteyTiles = playerTanks.getTanksInRadius(tileID, this.EnemyTanks.getSecondaryRadius());
			IList<int> towerSafteyTiles = playerTanks.getTowersInRadius(tileID, this.EnemyTanks.getSecondaryRadius());


			switch (selected)
			{
				case TANKTYPE.LRLD:
					{
						// FOR running towards a cap tower
						
						if (tankDangerTiles.Count > 0)
						{
							// LRLD: tanks in range add 2 entries to an attack and towers add 4.
							// Movement gets 3 entries when towers are within both ranges,
							// otherwise 1. For example, one tower in both ranges with no tanks
							// gives 12 entries, and a primary attack is drawn 4 times in 12.
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}
						
						if (towerDangerTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}

						if (tankSafteyTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}
						if (towerSafteyTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}

						if (towerDangerTiles.Count > 0 && towerSafteyTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.MOVE_TANK);
							candidateMoves.Add(MoveStatus.MOVE_TANK);
							candidateMoves.Add(MoveStatus.MOVE_TANK);
						}
						else
						{
							candidateMoves.Add(MoveStatus.MOVE_TANK);
						}

					}
					break;
				case TANKTYPE.SRHD:
					{

						// SRHD has no movement entry unless towers are within both ranges, so with
						// nothing in range its list holds only SELECT_TANK and it always passes.
						if (tankDangerTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}

						if (tankSafteyTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}
						if (towerDangerTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}

						if (towerSafteyTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}

						if (towerDangerTiles.Count > 0 && towerSafteyTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.MOVE_TANK);
							candidateMoves.Add(MoveStatus.MOVE_TANK);
							candidateMoves.Add(MoveStatus.MOVE_TANK);
						}

					}
					break;
				case TANKTYPE.RADAR:
					{
						// The radar has a second SELECT_TANK entry here, raising its chance of
						// handing over the turn.
						candidateMoves.Add(MoveStatus.MOVE_TANK);
						candidateMoves.Add(MoveStatus.MOVE_TANK);

						if (tankSafteyTiles.Count > 0)
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}
						candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						candidateMoves.Add(MoveStatus.SELECT_TANK);
					}
					break;
				case TANKTYPE.MEDIC:
					{
						// The medic gets 2 move entries, conditional attacks and an extra
						// SELECT_TANK entry.
						candidateMoves.Add(MoveStatus.MOVE_TANK);
						candidateMoves.Add(MoveStatus.MOVE_TANK);

						IList<int> hurtTanks = getHurtTanks();
						if (hurtTanks.Count > 0)
						{
							candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
						}


						hurtTanks = getRefillTanks();
						if (hurtTanks.Count > 0)
						{
							candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);
						}
						candidateMoves.Add(MoveStatus.SELECT_TANK);
					}
					break;
				case TANKTYPE.MINESWEEPER:
					{
						// The minesweeper is mostly movement: 3 of its 6 entries.
						candidateMoves.Add(MoveStatus.MOVE_TANK);
						candidateMoves.Add(MoveStatus.MOVE_TANK);
						candidateMoves.Add(MoveStatus.MOVE_TANK);

						candidateMoves.Add(MoveStatus.SECONDARY_ATTACK);

						candidateMoves.Add(MoveStatus.PRIMARY_ATTACK);
					}
					break;
			}

			Int32 randCandidate = GetRandomInt(0, candidateMoves.Count);

			return candidateMoves[randCandidate];
		}

		/// <summary>
		/// Returns tiles with damaged tanks - Can Medic go to this tile?
		/// </summary>
		/// <returns></returns>
		private IList<int> getHurtTanks()
		{
			// Returns tile IDs, not tank indices, of this team's living tanks that are within
			// primary range according to checkIfWithinRadius and below full health.
			IList<int> playerHurtTankTiles = new List<int>();

			for (int i = 0; i < this.EnemyTanks.getNumberofTanks(); i++)
			{
				if (this.EnemyTanks.getTankStatus(i) != TANKSTATUS.DEAD)
				{
					if (EnemyTanks.checkIfWithinRadius(this.EnemyTanks.getTankTile(i), MoveStatus.PRIMARY_ATTACK) == true)
						if (EnemyTanks.getTankCurrentHealth(i) < EnemyTanks.getTankHealth(i))
						{
							playerHurtTankTiles.Add(this.EnemyTanks.getTankTile(i));
						}
				}
			}

			return playerHurtTankTiles;
		}

		/// <summary>
		/// Returns the tiles with low secondary tanks. Can Medic go to this tile?
		/// </summary>
		/// <returns></returns>
		private IList<int> getRefillTanks()
		{
			// Same range test as getHurtTanks, also using the primary radius, but compares
			// secondary current health with its maximum.
			IList<int> playerScavTankTiles = new List<int>();

			for (int i = 0; i < this.EnemyTanks.getNumberofTanks(); i++)
			{
				if (this.EnemyTanks.getTankStatus(i) != TANKSTATUS.DEAD)
				{
					if (EnemyTanks.checkIfWithinRadius(this.EnemyTanks.getTankTile(i), MoveStatus.PRIMARY_ATTACK) == true)
						if (EnemyTanks.getTankSecondaryCurrentHealth(i) < EnemyTanks.getTankSecondaryHealth(i))
						{
							playerScavTankTiles.Add(this.EnemyTanks.getTankTile(i));
						}
				}
			}

			return playerScavTankTiles;
		}

		/// <summary>
		/// Bound a random int.
		/// </summary>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <returns></returns>
		private int GetRandomInt(int min, int max)
		{
			// Random.Next returns min when min equals max, and throws if min is greater than max;
			// so for an empty list, callers receive index 0.
			return rand1.Next(min, max);
		}

		#region Variables

		/// <summary>
		/// Lets the caller see which AI state the team is in.
		/// </summary>
		public MoveStatus getMoveStatus()
		{
			return moveStatus;
		}

		public TANKTYPE getSelectedTankType()
		{
			return EnemyTanks.getSelectedTankType();
		}

		/// <summary>
		/// Reports the end-of-animation flag from the latest enemyUpdate call.
		/// </summary>
		public bool getAnimationEnded()
		{
			return enemyAnimationEnded;
		}
		#endregion

	}
}
