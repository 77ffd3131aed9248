using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace JaltaTro
{
    /// <summary>
    /// The registry of the living enemies: the robots and characters the spawn nodes add, in the
    /// order they were added (robots first wherever both are listed), and the sound list, where
    /// the game keeps the positions of the robots it runs itself (the teams' tanks) by world ID.
    /// </summary>
    public static class EnemyManager
    {
        static IList<Robot> robots = new List<Robot>();
        static IList<Characters> characters = new List<Characters>();
        static int nextWorldID = 0;         //every enemy added gets its own world ID
        static string deadEnemyName = null; //the last enemy killed

        //the sound list, each list indexed by entry
        static IList<int> soundListIDs = new List<int>();
        static IList<EnemyType> soundListTypes = new List<EnemyType>();
        static IList<Vector3> soundListPositions = new List<Vector3>();
        static IList<Vector3> soundListVelocities = new List<Vector3>();

        #region Adding
        /// <summary>
        /// Adds a robot of a loaded robot type (its ID) on the spawn tile.
        /// </summary>
        public static void AddRobot(int robotID, int spawnTile, EnemyLookATType lookAt, int playerTile)
        {
            string name = Robot_Handler.LoadedRobots[Robot_Handler.getIndexFromID(robotID)];
            robots.Add(new Robot(robotID, spawnTile, name, lookAt, nextWorldID++, playerTile));
        }

        /// <summary>
        /// Adds a character of a loaded character type (its ID) on the spawn tile.
        /// </summary>
        public static void AddCharacter(int characterID, int spawnTile, EnemyLookATType lookAt)
        {
            string name = Character_Handler.getScriptNameFromID(characterID);
            characters.Add(new Characters(characterID, spawnTile, name, 0, lookAt, nextWorldID++));
        }
        #endregion

        #region Sound list
        /// <summary>
        /// Puts an emitter the game moves itself in the sound list, at rest. A world ID already
        /// listed under that type starts again from the new position.
        /// </summary>
        public static void addSoundList(int worldID, Vector3 position, EnemyType type)
        {
            int index = getSoundListIndex(type, worldID);
            if (index != -1)
            {
                soundListPositions[index] = position;
                soundListVelocities[index] = Vector3.Zero;
                return;
            }
            soundListIDs.Add(worldID);
            soundListTypes.Add(type);
            soundListPositions.Add(position);
            soundListVelocities.Add(Vector3.Zero);
        }

        /// <summary>
        /// Moves a listed emitter; called once an update, so the velocity is the move since the
        /// last update, as Robot.getVelocity gives it.
        /// </summary>
        public static void setSoundListPosition(int worldID, Vector3 position, EnemyType type)
        {
            int index = getSoundListIndex(type, worldID);
            if (index != -1)
            {
                soundListVelocities[index] = position - soundListPositions[index];
                soundListPositions[index] = position;
            }
        }

        /// <summary>
        /// A tank is a Robot that the game's teams run: its cues are played as Robot emitters
        /// (Robot.Update), so a ROBOT look-up also finds the TANK entries.
        /// </summary>
        static int getSoundListIndex(EnemyType type, int worldID)
        {
            for (int i = 0; i < soundListIDs.Count; i++)
            {
                if (soundListIDs[i] == worldID && (soundListTypes[i] == type ||
                    (type == EnemyType.ROBOT && soundListTypes[i] == EnemyType.TANK)))
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        #region Sound emitters
        /// <summary>
        /// Where the emitter of a cue is: a listed emitter first, else the enemy with that world
        /// ID; Vector3.Zero when it is gone.
        /// </summary>
        public static Vector3 getPosition(EnemyType type, int worldID)
        {
            int index = getSoundListIndex(type, worldID);
            if (index != -1)
            {
                return soundListPositions[index];
            }
            if (type == EnemyType.ROBOT)
            {
                for (int i = 0; i < robots.Count; i++)
                {
                    if (robots[i].getWorldID() == worldID) return robots[i].getPosition();
                }
            }
            else if (type == EnemyType.CHARACTER)
            {
                for (int i = 0; i < characters.Count; i++)
                {
                    if (characters[i].getWorldID() == worldID) return characters[i].getPosition();
                }
            }
            return Vector3.Zero;
        }

        public static Vector3 getVelocity(EnemyType type, int worldID)
        {
            int index = getSoundListIndex(type, worldID);
            if (index != -1)
            {
                return soundListVelocities[index];
            }
            if (type == EnemyType.ROBOT)
            {
                for (int i = 0; i < robots.Count; i++)
                {
                    if (robots[i].getWorldID() == worldID) return robots[i].getVelocity();
                }
            }
            else if (type == EnemyType.CHARACTER)
            {
                for (int i = 0; i < characters.Count; i++)
                {
                    if (characters[i].getWorldID() == worldID) return characters[i].getVelocity();
                }
            }
            return Vector3.Zero;
        }
        #endregion

        #region Health
        /// <summary>
        /// index is the enemy's place in its own list (robots or characters), as in the bounding
        /// box lists. An enemy whose health runs out leaves the registry and becomes the dead
        /// enemy's name.
        /// </summary>
        public static void updateEnemyHealth(EnemyType type, int index, float increment)
        {
            if (type == EnemyType.ROBOT)
            {
                robots[index].setHealth_increment(increment);
                if (robots[index].getCurrentHealth() <= 0)
                {
                    deadEnemyName = robots[index].getName();
                    robots.RemoveAt(index);
                }
            }
            else if (type == EnemyType.CHARACTER)
            {
                characters[index].setHealth(increment);
                if (characters[index].getCurrentHealth() <= 0)
                {
                    deadEnemyName = characters[index].getName();
                    characters.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// null until an enemy has been killed.
        /// </summary>
        public static string getDeadEnemyName()
        {
            return deadEnemyName;
        }

        public static int getNumberOfEnemies()
        {
            return robots.Count + characters.Count;
        }
        #endregion

        #region Lists
        //Each call builds new lists, so callers may clear them.
        public static IList<BoundingBox> getRobotBoundingBoxes()
        {
            IList<BoundingBox> result = new List<BoundingBox>();
            for (int i = 0; i < robots.Count; i++) result.Add(robots[i].getGlobalBoundingBox());
            return result;
        }

        public static IList<BoundingBox> getCharacterBoundingBoxes()
        {
            IList<BoundingBox> result = new List<BoundingBox>();
            for (int i = 0; i < characters.Count; i++) result.Add(characters[i].getGlobalBox());
            return result;
        }

        public static IList<Vector3> getPositionArray()
        {
            IList<Vector3> result = new List<Vector3>();
            for (int i = 0; i < robots.Count; i++) result.Add(robots[i].getPosition());
            for (int i = 0; i < characters.Count; i++) result.Add(characters[i].getPosition());
            return result;
        }

        public static IList<string> getNames()
        {
            IList<string> result = new List<string>();
            for (int i = 0; i < robots.Count; i++) result.Add(robots[i].getName());
            for (int i = 0; i < characters.Count; i++) result.Add(characters[i].getName());
            return result;
        }

        /// <summary>
        /// The three visible lists hold the enemies in the camera's view at their last draw, in
        /// the same order: position, full health and current health.
        /// </summary>
        public static IList<Vector3> getVisiblePositionArray()
        {
            IList<Vector3> result = new List<Vector3>();
            for (int i = 0; i < robots.Count; i++)
                if (robots[i].getViewFrustumContainment()) result.Add(robots[i].getPosition());
            for (int i = 0; i < characters.Count; i++)
                if (characters[i].getViewFrustumContainment()) result.Add(characters[i].getPosition());
            return result;
        }

        public static IList<float> getVisibleHealthArray()
        {
            IList<float> result = new List<float>();
            for (int i = 0; i < robots.Count; i++)
                if (robots[i].getViewFrustumContainment()) result.Add(robots[i].getHealth());
            for (int i = 0; i < characters.Count; i++)
                if (characters[i].getViewFrustumContainment()) result.Add(characters[i].getHealth());
            return result;
        }

        public static IList<float> getVisibleCurrentHealthArray()
        {
            IList<float> result = new List<float>();
            for (int i = 0; i < robots.Count; i++)
                if (robots[i].getViewFrustumContainment()) result.Add(robots[i].getCurrentHealth());
            for (int i = 0; i < characters.Count; i++)
                if (characters[i].getViewFrustumContainment()) result.Add(characters[i].getCurrentHealth());
            return result;
        }

        /// <summary>
        /// The visible enemy nearest to position, or Vector3.Zero when none is in view.
        /// </summary>
        public static Vector3 getNearestVisibleEnemy(Vector3 position)
        {
            Vector3 nearest = Vector3.Zero;
            float nearestDistance = float.MaxValue;
            IList<Vector3> visible = getVisiblePositionArray();
            for (int i = 0; i < visible.Count; i++)
            {
                float distance = Vector3.Distance(position, visible[i]);
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearest = visible[i];
                }
            }
            return nearest;
        }
        #endregion
    }
}
