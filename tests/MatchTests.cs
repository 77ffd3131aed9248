/*
 * Each test builds a Match through Game1's own loading path and then steps GamePlayUpdate and Draw
 * with input planted in PlayerTank's fields. It reads the results from the teams and from the
 * static Grid, Terrain, Mine and EnemyManager state. That state outlives a single Game1, so the
 * shared "GraphicsDevice" collection keeps these tests from running in parallel with
 * GameStartTests. Tile numbers are built from the squad's first tile, 194: adding k * 32 moves k
 * rows along Z and adding c moves c columns. For example, 194 + 3 * 32 = 290 is three rows ahead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Armoured_And_Dangerous;
using JaltaTro;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The jobs of a match, played through Game1's frame loop (Match.cs). Map1 is 32 x 32 tiles of 4
// units, tile = row * 32 + column, rows along Z; the player's squad stands on tiles 194..198.
[Collection("GraphicsDevice")]
public class MatchTests
{
    /// <summary>
    /// The LEVELLOAD update leaves the game on LOADSCREEN, which waits for Space. Forcing GAMEPLAY
    /// skips that wait, and the single frame played here lets the first gameplay update run before
    /// a test looks at anything.
    /// </summary>
    internal static Match Playing(GAMETYPE mode, int teams, params string[] squad)
    {
        // The team count includes the player's side, so passing 2 creates one enemy team, as the
        // check on three teams giving two enemies shows.
        Match m = new Match(mode, "Map1", teams, squad);
        m.Set("gameState", GameStates.GAMEPLAY);
        m.Play(1);
        return m;
    }

    [Fact]
    public void StartingAMatchBuildsBothSidesAndWaitsOnTheLoadingScreen()
    {
        using (Match m = new Match(GAMETYPE.SEARCH_AND_DESTROY, "Map2", 3, "LRLD", "RADAR"))
        {
            Assert.Equal(GameStates.LOADSCREEN, m.State);
            // Map2's squad starts on consecutive tiles, one per squad entry, beginning at 121.
            Assert.Equal(new[] { 121, 122 }, new[] { m.Me.getTankTile(0), m.Me.getTankTile(1) });
            Assert.Equal(2, m.Enemies.Count);
            Assert.Equal(2, m.Enemies[1].EnemyTanks.getNumberofTanks());
            // each side's command centre on its base tile blocks its 3 x 3 tiles
            Assert.Equal(51, m.Me.getCommandCentreTile());
            // If Map2's rows are 24 tiles long, 51 + 24 + 1 is one row and one column on from the
            // centre tile, the corner of its 3 x 3 block.
            Assert.Equal(TileCollisionStatus.BLOCKED, Grid.getTileCollisionFlag(51 + 24 + 1));
            // a user's Space is held over several frames: the battle opens on Move all the same
            Play.Hold(m.Game, Keys.Space, 4);
            // MOVE_TARGETTING is the first action of the Space cycle, and a second press would
            // have moved it on to PRIMARY_TARGETTING. Finding it still on Move shows the held key
            // was counted as a single press.
            Assert.Equal(GameStates.GAMEPLAY, m.State);
            Assert.Equal(MoveStatus.MOVE_TARGETTING, m.Player.getMoveStatus());
        }
    }

    [Fact]
    public void CameraKeysZoomAndTurnTheView()
    {
        using (Match m = Playing(GAMETYPE.DEATH_MATCH, 2, "LRLD"))
        {
            Matrix view = m.Get<Matrix>("View");
            m.Key(Keys.S);
            // One press of S steps the zoom from 5 to 5.35, and W steps it back. Precision 3
            // compares the two floats rounded to three decimal places.
            Assert.Equal(5.35f, m.Player.camZoom, 3);
            // The key changes camZoom at once, but the View matrix is only rebuilt from the camera
            // during the following frame's update.
            m.Play(1);   // the camera follows on the next frame
            Assert.NotEqual(view, m.Get<Matrix>("View"));
            m.Key(Keys.W);
            Assert.Equal(5f, m.Player.camZoom, 3);
            m.Play(1);
            view = m.Get<Matrix>("View");
            // D changes the view without changing the zoom, so any difference in View comes from
            // the turn.
            m.Key(Keys.D);
            m.Play(1);
            Assert.NotEqual(view, m.Get<Matrix>("View"));
            // W held from the start view stops at the low view, above the ground
            Play.Hold(m.Game, Keys.W, 5);
            Assert.True(Camera.Position.Y > Terrain.getHeight(Camera.Position));
        }
    }

    [Fact]
    public void ATankIsChosenByNumberKeyCtrlWheelAndHudIcon()
    {
        using (Match m = Playing(GAMETYPE.DEATH_MATCH, 2, "LRLD", "SRHD", "RADAR", "MEDIC"))
        {
            // The number keys are one-based while slots are zero-based, so D3 selects slot 2.
            m.Key(Keys.D3);
            Assert.Equal(2, m.Me.getSelectedTank());
            // LeftControl moves the selection on to the next slot, here 3. A negative wheel step
            // then moves it back to 2.
            m.Key(Keys.LeftControl);
            Assert.Equal(3, m.Me.getSelectedTank());
            m.Wheel(-120);
            Assert.Equal(2, m.Me.getSelectedTank());
            // The HUD icons sit 130 layout units apart starting at x = 390. So x = 390 + 130 + 20
            // = 540 lands inside the second icon, which selects slot 1.
            m.ClickHud(390 + 130 * 1 + 20, 635);
            Assert.Equal(1, m.Me.getSelectedTank());
        }
    }

    [Fact]
    public void AClickedTileIsReachedAlongTheGridPathCostingFuelAndAnEnemyMineHurts()
    {
        using (Match m = Playing(GAMETYPE.DEATH_MATCH, 2, "LRLD"))
        {
            // Disabling the enemy keeps its moves and shells from changing the player's tile,
            // health or fuel during the drive.
            m.Hold();
            int goal = 194 + 3 * 32;
            // The mine goes on the path two rows ahead. Its owner is 0, not -1, which marks the
            // player's own mines, so it counts as an enemy mine.
            Mine.addMine(194 + 2 * 32, 0);
            // The match starts on MOVE_TARGETTING, so a single click on a reachable tile goes
            // straight into MOVE_TANK.
            m.Click(goal);
            Assert.Equal(MoveStatus.MOVE_TANK, m.Player.getMoveStatus());
            // The loop stops once the move ends, capped at 600 frames, which is 10 s at 60 frames
            // per second.
            for (int i = 0; i < 600 && m.Player.getMoveStatus() == MoveStatus.MOVE_TANK; i++)
                m.Play(1);
            Assert.Equal(goal, m.Me.getTankTile(0));
            // A finished move snaps the tank to the exact centre of its tile.
            Assert.Equal(Grid.getTilePosition(goal), m.Me.getTankPosition(0));
            // Secondary health is the tank's fuel, the value that setFuel changes, and the drive
            // burned some of it.
            Assert.True(m.Me.getTankSecondaryCurrentHealth(0) < 95);
            // An LRLD starts at 100 health, like the enemy's before it is hit, so the mine took
            // 50.
            Assert.Equal(50, m.Me.getTankCurrentHealth(0));
            // The mine is removed once it has gone off.
            Assert.False(Mine.TileContainsMineFromOwner(194 + 2 * 32, 0));
        }
    }

    [Fact]
    public void ATankOutOfFuelStopsWithAnAlert()
    {
        using (Match m = Playing(GAMETYPE.DEATH_MATCH, 2, "LRLD"))
        {
            m.Hold();
            // setFuel adds its amount to the current fuel. Adding 0.5 minus the current value
            // leaves exactly 0.5 fuel.
            m.Me.setFuel(0, 0.5f - m.Me.getTankSecondaryCurrentHealth(0));
            m.Click(194 + 3 * 32);
            m.Play(20);
            // Running dry ends the move early and returns the tank to choosing a destination,
            // short of the clicked tile.
            Assert.Equal(MoveStatus.MOVE_TARGETTING, m.Player.getMoveStatus());
            Assert.Contains("This Tank Has Run Out of Fuel", m.Alerts);
            Assert.NotEqual(194 + 3 * 32, m.Me.getTankTile(0));
        }
    }

    [Fact]
    public void SpaceCyclesTheActionsAndOnlyShellsReachingTheTargetHurtIt()
    {
        using (Match m = Playing(GAMETYPE.DEATH_MATCH, 2, "LRLD"))
        {
            Team enemy = m.Enemies[0].EnemyTanks;
            m.Place(enemy, 0, 194 + 4 * 32);
            m.Hold();

            m.Key(Keys.Space);
            Assert.Equal(MoveStatus.PRIMARY_TARGETTING, m.Player.getMoveStatus());
            // Ten rows is 40 units away, beyond the LRLD's primary range. The click only raises an
            // alert and leaves targeting on.
            m.Click(194 + 10 * 32);
            Assert.Contains("Destination Out of Range", m.Alerts);
            Assert.Equal(MoveStatus.PRIMARY_TARGETTING, m.Player.getMoveStatus());

            // Four rows, 16 units, is in range, and the enemy tank stands on that tile.
            m.Click(194 + 4 * 32);
            Assert.Equal(MoveStatus.PRIMARY_ATTACK, m.Player.getMoveStatus());
            Assert.Equal(100, enemy.getTankCurrentHealth(0));   // fired, not yet arrived
            m.Play(30);
            // The shell lands within 30 frames and takes 20 health.
            Assert.Equal(80, enemy.getTankCurrentHealth(0));
            m.Play(60);
            // By 90 frames the attack has finished, and the tank is back on primary targeting,
            // ready to fire again.
            Assert.Equal(MoveStatus.PRIMARY_TARGETTING, m.Player.getMoveStatus());

            m.Key(Keys.Space);
            Assert.Equal(MoveStatus.SECONDARY_TARGETTING, m.Player.getMoveStatus());
            m.Key(Keys.Space);
            Assert.Equal(MoveStatus.MOVE_TARGETTING, m.Player.getMoveStatus());
        }
    }

    [Fact]
    public void AShellAtTheEnemyCommandCentreLowersItsHealth()
    {
        using (Match m = Playing(GAMETYPE.SEARCH_AND_DESTROY, 2, "LRLD"))
        {
            Team enemy = m.Enemies[0].EnemyTanks;
            m.Hold();
            int centre = enemy.getCommandCentreTile();
            // Three rows in front of the centre is within primary range, as the four-row shot at a
            // tank shows.
            m.Place(m.Me, 0, centre - 3 * 32);
            m.Key(Keys.Space);
            m.Click(centre);
            Assert.Equal(MoveStatus.PRIMARY_ATTACK, m.Player.getMoveStatus());
            m.Play(90);
            // A defeat needs -200, so a centre starts at 200. One LRLD shell takes 20 from it, the
            // same as from a tank, leaving 180.
            Assert.Equal(180, enemy.getCommandCentreCurrentHealth());
        }
    }

    [Fact]
    public void TheRadarRevealsAroundItsTargetAndDisablesEnemiesNearIt()
    {
        using (Match m = Playing(GAMETYPE.DEATH_MATCH, 2, "RADAR"))
        {
            Team enemy = m.Enemies[0].EnemyTanks;
            m.Place(enemy, 0, 194 + 3 * 32);
            m.Place(enemy, 1, 194 + 9 * 32);
            // This is seven rows and four columns from the squad's first tile, well outside the
            // radar tank's own sight.
            int far = 194 + 7 * 32 + 4;
            Assert.False(Terrain.isVisible(Grid.getTilePosition(far)));

            m.Key(Keys.Space);
            m.Click(far);
            m.Play(60);
            // The primary action lifts the fog around the clicked tile rather than around the
            // tank.
            Assert.True(Terrain.isVisible(Grid.getTilePosition(far)));

            m.Key(Keys.Space);
            // The secondary action targets one row ahead. The enemy two rows past that point, 8
            // units away, is disabled, while the one eight rows past it, 32 units away, stays
            // active.
            m.Click(194 + 32);
            m.Play(2);
            Assert.Equal(TANKSTATUS.DISABLED, enemy.getTankStatus(0));
            Assert.Equal(TANKSTATUS.ACTIVE, enemy.getTankStatus(1));
        }
    }

    [Fact]
    public void TheMedicRepairsAndRefuelsTheTanksAroundIt()
    {
        using (Match m = Playing(GAMETYPE.DEATH_MATCH, 2, "MEDIC", "LRLD", "SRHD"))
        {
            m.Hold();
            m.Place(m.Me, 2, 194 + 10 * 32);
            // setHealth also adds its amount, so both tanks drop from 100 to 40, and fuel on slot
            // 1 drops by 60.
            m.Me.setHealth(1, -60);
            m.Me.setHealth(2, -60);
            m.Me.setFuel(1, -60);

            m.Key(Keys.Space);
            m.Click(194 + 32);
            m.Play(120);
            // The medic's full armour is 80, and its own primary action leaves it there.
            Assert.Equal(80, m.Me.getTankCurrentHealth(0));     // the medic's own armour is full
            Assert.True(m.Me.getTankCurrentHealth(1) > 40);
            // Slot 2 was moved ten rows away, beyond the repair's reach, so it stays at its
            // lowered 40.
            Assert.Equal(40, m.Me.getTankCurrentHealth(2));     // out of reach

            // The first Space after an action ends selects the secondary action, which restores
            // fuel instead of health.
            m.Key(Keys.Space);
            m.Click(194 + 32);
            m.Play(120);
            Assert.True(m.Me.getTankSecondaryCurrentHealth(1) > 41);
        }
    }

    [Fact]
    public void TheMinesweeperLaysAMineWhereItDrivesAndDefusesAnEnemyOne()
    {
        using (Match m = Playing(GAMETYPE.DEATH_MATCH, 2, "MINESWEEPER"))
        {
            m.Hold();
            int lay = 194 + 2 * 32, enemyMine = 194 + 2 * 32 + 3;
            Mine.addMine(enemyMine, 0);

            m.Key(Keys.Space);
            m.Click(lay);
            m.Play(400);
            Assert.Equal(lay, m.Me.getTankTile(0));
            // The owner -1 marks the mine as the player's, laid on the tile where the drive ended.
            Assert.True(Mine.TileContainsMineFromOwner(lay, -1));

            // from the tile of its own mine, to the enemy's
            m.Key(Keys.Space);
            m.Click(enemyMine);
            m.Play(400);
            Assert.Equal(enemyMine, m.Me.getTankTile(0));
            // The secondary action drives onto the enemy mine and removes it. Health still at 80
            // shows that, unlike the LRLD's drive, it did no damage.
            Assert.False(Mine.TileContainsMineFromOwner(enemyMine, 0));
            Assert.Equal(80, m.Me.getTankCurrentHealth(0));
        }
    }

    [Fact]
    public void TheFogHidesEnemyTanksAndMinesAwayFromTheSelectedTank()
    {
        using (Match m = Playing(GAMETYPE.DEATH_MATCH, 2, "LRLD"))
        {
            m.Hold();
            Team enemy = m.Enemies[0].EnemyTanks;
            int near = 194 + 3 * 32, far = 194 + 12 * 32;
            m.Place(enemy, 0, near);
            m.Place(enemy, 1, far);
            // A second frame lets the fog and the unit boxes catch up with the moved tanks.
            m.Play(2);
            Assert.True(Terrain.isVisible(Grid.getTilePosition(near)));
            Assert.False(Terrain.isVisible(Grid.getTilePosition(far)));
            // each frame's fog texture replaces the last one and releases it
            FieldInfo fog = typeof(Terrain).GetField("visibilityTexture", BindingFlags.NonPublic | BindingFlags.Static);
            Texture2D last = (Texture2D)fog.GetValue(null);
            m.Play(1);
            Assert.True(last.IsDisposed);
            // only a drawn unit has its box placed in the world
            Assert.NotEqual(new BoundingBox(), enemy.getBBTankInTile(near));
            Assert.Equal(new BoundingBox(), enemy.getBBTankInTile(far));

            long draws = m.DrawsInAFrame();
            Mine.addMine(far + 2, 0);
            // A mine under fog adds no draw call, while one in sight adds three.
            Assert.Equal(draws, m.DrawsInAFrame());
            Mine.addMine(near + 2, 0);
            Assert.Equal(draws + 3, m.DrawsInAFrame());   // by the scene and by each team
        }
    }

    [Fact]
    public void EnemyTeamsFightThePlayerOrEachOtherOnTheirOwn()
    {
        // the squads, their tiles and the AI's random choices are drawn the same in every run
        typeof(Grid).GetField("rand", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Random(1));
        // Playing is not used here, so the enemies' own generators can be seeded before their
        // first gameplay update.
        using (Match m = new Match(GAMETYPE.DEATH_MATCH, "Map1", 3, "LRLD"))
        {
            foreach (EnemyTank enemy in m.Enemies)
                typeof(EnemyTank).GetField("rand1", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(enemy, new Random(1));
            m.Set("gameState", GameStates.GAMEPLAY);
            // There is one entry per enemy team: -1 aims that team at the player, and any other
            // value names an enemy team. The allowed values show that a team never picks itself.
            IList<int> targets = m.Get<IList<int>>("EnemyTargets");
            Assert.True(targets[0] == -1 || targets[0] == 1);
            Assert.True(targets[1] == -1 || targets[1] == 0);
            // The random pick is overridden so the outcome is fixed: the first team attacks the
            // player and the second attacks the first.
            targets[0] = -1;
            targets[1] = 0;
            Team first = m.Enemies[0].EnemyTanks, second = m.Enemies[1].EnemyTanks;
            m.Place(first, 0, 194 + 3 * 32);
            m.Place(first, 1, 194 + 3 * 32 + 2);
            m.Place(second, 0, 194 + 6 * 32);
            m.Place(second, 1, 194 + 6 * 32 + 2);
            // given time, each team fires at its own target (the player's tank is repaired meanwhile,
            // so the match goes on)
            bool playerHit = false, firstHit = false;
            // The loop checks every 10 frames, for at most 600 frames, and stops once both kinds
            // of hit have been seen.
            for (int i = 0; i < 600 && !(playerHit && firstHit); i += 10)
            {
                m.Play(10);
                playerHit |= m.Me.getTankCurrentHealth(0) < 100;
                firstHit |= first.getTankCurrentHealth(0) + first.getTankCurrentHealth(1) < 200;
                // Adding 100 keeps the player's tank alive, because a dead squad would end the
                // match before the second team fires.
                m.Me.setHealth(0, 100);
            }
            Assert.True(playerHit);
            Assert.True(firstHit);
        }
    }

    [Fact]
    public void EscPausesAndResumesAndThePauseMenuLeavesForTheMainMenu()
    {
        using (Match m = Playing(GAMETYPE.CAPTURE_THE_FLAG, 2, "LRLD"))
        {
            Mouse.SetPosition(0, 0);
            Play.Press(m.Game, Keys.Escape);
            Assert.Equal(GameStates.PAUSE_MENU_UPDATE, m.State);
            Assert.Equal("PAUSEMENU", m.Get<Menu_Manager>("menu").getMenuName());
            Play.Press(m.Game, Keys.Escape);
            Assert.Equal(GameStates.GAMEPLAY, m.State);
            // From the pause menu, two Downs and Enter pick the entry two below the first, and
            // that entry returns to the main menu.
            Play.Press(m.Game, Keys.Escape, Keys.Down, Keys.Down, Keys.Enter);
            Assert.Equal(GameStates.MENU, m.State);
            Assert.Equal("MAINMENU", m.Get<Menu_Manager>("menu").getMenuName());
        }
    }

    // Each mode's rule beats a side: its towers (CTF), its command centre (SAD), all its tanks dead
    // at once (DM). A beaten enemy team is removed; five seconds on, the result menu.
    [Theory]
    [InlineData("CAPTURE_THE_FLAG")]
    [InlineData("SEARCH_AND_DESTROY")]
    [InlineData("DEATH_MATCH")]
    public void EachModeIsWonAndLostByItsOwnRule(string name)
    {
        GAMETYPE mode = Enum.Parse<GAMETYPE>(name);
        // Each mode runs twice on a fresh match, first with the enemy team beaten and then with
        // the player beaten.
        foreach (bool playerWins in new[] { true, false })
            using (Match m = Playing(mode, 2, "LRLD", "SRHD"))
            {
                Team beaten = playerWins ? m.Enemies[0].EnemyTanks : m.Me;
                // Losing one LRLD, which has 100 health, beats no side in any mode, so the match
                // must go on.
                beaten.setHealth(0, -100);
                m.Play(2);
                Assert.Single(m.Enemies);
                Assert.False(m.Player.isLevelOverEnemyWins());
                // Each mode's defeat takes a different blow: all three towers at 150 each, the
                // 200-point centre, or the second tank, an SRHD.
                if (mode == GAMETYPE.CAPTURE_THE_FLAG)
                    for (int i = 0; i < 3; i++)
                        beaten.setCapTowerHealth(-150, i, false);
                else if (mode == GAMETYPE.SEARCH_AND_DESTROY)
                    beaten.setCommandCenterHealth(-200, false);
                else
                    beaten.setHealth(1, -100);
                m.Play(2);
                // Beating the only enemy leaves none, while a player defeat keeps the enemy team
                // in the list.
                Assert.Equal(playerWins ? 0 : 1, m.Enemies.Count);
                Assert.Equal(!playerWins, m.Player.isLevelOverEnemyWins());
                if (playerWins)
                    Assert.Contains("Team 1 has been defeated", m.Alerts);
                // 320 frames is about 5.3 s at 60 frames per second, just past the five-second
                // delay before the result menu.
                m.Play(320);
                string result = playerWins ? "GAMEOVER_YOUWIN" : "GAMEOVER_YOULOSE";
                Assert.Equal(result, m.State.ToString());
                Assert.Equal(result, m.Get<Menu_Manager>("menu").getMenuName());
            }
    }

    // The enemy's moves in capture the flag head for the nearest tower still standing
    [Fact]
    public void TheEnemyHeadsForTheNearestStandingTower()
    {
        using (Match m = Playing(GAMETYPE.CAPTURE_THE_FLAG, 2, "LRLD"))
        {
            int from = m.Enemies[0].EnemyTanks.GetSelectedTankTile();
            // Only the player's three towers are searched, so destroying the nearest one must
            // change the answer to another tower.
            int nearest = m.Me.getNearestFlagToTile(from);
            int index = Enumerable.Range(0, 3).First(i => m.Me.getCapTowerTile(i) == nearest);
            m.Me.setCapTowerHealth(-150, index, false);
            m.Play(2);
            Assert.Equal(2, m.Me.getNumberCapTowersRemaining());
            Assert.NotEqual(nearest, m.Me.getNearestFlagToTile(from));
        }
    }

    // Two teams beaten in one frame are both removed, and no other
    [Fact]
    public void TwoTeamsBeatenTogetherAreTheOnesRemoved()
    {
        // Four teams means three enemy teams. The third is kept so the test can check it is the
        // very instance that survives.
        using (Match m = Playing(GAMETYPE.CAPTURE_THE_FLAG, 4, "LRLD"))
        {
            EnemyTank standing = m.Enemies[2];
            for (int team = 0; team < 2; team++)
                for (int i = 0; i < 3; i++)
                    m.Enemies[team].EnemyTanks.setCapTowerHealth(-150, i, false);
            m.Play(2);
            Assert.Same(standing, Assert.Single(m.Enemies));
        }
    }

    // A cue an enemy tank plays is placed at that tank, not at a player's tank with its number
    [Fact]
    public void EveryTankHasItsOwnWorldID()
    {
        using (Match m = Playing(GAMETYPE.DEATH_MATCH, 3, "LRLD", "SRHD"))
        {
            List<int> ids = new List<int>();
            foreach (Team team in new[] { m.Me, m.Enemies[0].EnemyTanks, m.Enemies[1].EnemyTanks })
                for (int i = 0; i < team.getNumberofTanks(); i++)
                {
                    // Tanks is Team's private array. The same Robot objects register their cues
                    // with EnemyManager.
                    Robot tank = ((Robot[])typeof(Team).GetField("Tanks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(team))[i];
                    ids.Add(tank.getWorldID());
                    // Each tank's ID looks up, under ROBOT, that tank's own current position,
                    // whichever team owns it.
                    Assert.Equal(tank.getPosition(), EnemyManager.getPosition(EnemyType.ROBOT, tank.getWorldID()));
                }
            // Distinct IDs across all three teams mean no cue can be placed at another team's
            // tank.
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }
    }
}
