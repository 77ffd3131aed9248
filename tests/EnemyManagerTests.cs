using JaltaTro;
using Microsoft.Xna.Framework;
using Xunit;

public class EnemyManagerTests
{
    // The teams list their tanks as TANK (Team.cs:126, 248); a tank's cues are Robot emitters, and
    // Sound_Handler places them with getPosition/getVelocity(EnemyType.ROBOT, worldID).
    [Fact]
    public void SoundHandlerGetsTheTankACueBelongsTo()
    {
        Vector3 spawn = new Vector3(4, 0, 8), moved = new Vector3(5, 0, 8);
        EnemyManager.addSoundList(41, spawn, EnemyType.TANK);
        EnemyManager.addSoundList(42, new Vector3(60, 0, 60), EnemyType.TANK);
        EnemyManager.setSoundListPosition(41, moved, EnemyType.TANK);

        Assert.Equal(moved, EnemyManager.getPosition(EnemyType.ROBOT, 41));
        Assert.Equal(moved - spawn, EnemyManager.getVelocity(EnemyType.ROBOT, 41));
        Assert.Equal(new Vector3(60, 0, 60), EnemyManager.getPosition(EnemyType.ROBOT, 42));
        // a character's cue with the same number is not the tank's
        Assert.Equal(Vector3.Zero, EnemyManager.getPosition(EnemyType.CHARACTER, 41));

        // the next level lists the tank again: it starts at rest where it spawns
        EnemyManager.addSoundList(41, spawn, EnemyType.TANK);
        Assert.Equal(spawn, EnemyManager.getPosition(EnemyType.ROBOT, 41));
        Assert.Equal(Vector3.Zero, EnemyManager.getVelocity(EnemyType.ROBOT, 41));
    }
}
