/*
 * Declares the enums that name the game's states, menu button actions, 2D animations, particle
 * kinds, tile and collision statuses, level goals, enemy kinds and the player's animation and
 * outcome states. None has members beyond its named values. Each value's integer comes from its
 * position unless it is assigned. Two enums give second names to existing values, so those names
 * compare equal.
 */
namespace JaltaTro
{
    /// <summary>
    /// Values are numbered from 0 in declaration order, so SPLASH_SCREEN is 0, Tutorial_Gameplay is
    /// 15 and the appended INTROLOAD is 16. Inserting a value earlier shifts every later number,
    /// which matters wherever states are stored or compared as integers.
    /// </summary>
    public enum GameStates
    {
        SPLASH_SCREEN,
        LOADING,
        LOADING_DONE,
        MENU,
        GAME_PRESTART,
        GAME_COUNTDOWN,
        GAME_PLAY,
        GAME_PAUSED,
        GAME_PAUSED_TUTORIAL,
        DEBUG,
        LevelOverPlayerWins,
        LevelOverEnemyWins,
        LevelOverEnimiesNOTKilled,
        LevelOverPlayerDeath,
        Tutorial_Loading,
        Tutorial_Gameplay,
        // The game's own states, appended. The menu's GAME_START and GAME_LEVEL lead to
        // LEVELLOAD and GAME_TUTORIAL to TUTORIAL_LEVELLOAD.
        INTROLOAD,
        LEVELLOAD,
        LOADSCREEN,
        GAMEPLAY,
        PAUSE_MENU_UPDATE,
        PAUSE_MENU_UPDATE_TUTORIAL,
        GAMEOVER_YOULOSE,
        GAMEOVER_YOUWIN,
        TUTORIAL_LEVELLOAD,
        TUTORIAL_GAMEPLAY,
        LOADSCREEN_TUTORIAL,
        PAUSED,
        CUTSENCE
    };

    public enum Button_Behaviour
    {
        GAME_START,
        GAME_LEVEL,
        GAME_LOAD,
        GAME_SAVE,
        GAME_EXIT,
        GOTO_MENU,
        GAME_TUTORIAL,
        /// <summary>
        /// NULL (7) and NONE (8) are separate values, so a test against one does not match the
        /// other.
        /// </summary>
        NULL,
        NONE,
        NEW_MENU,
        CLOSEMENU,
        SET_PLAYER,
        SET_LEVEL,
        SET_SLIDERUP,
        SET_SLIDERDOWN,
        SAVE_SETTINGS,
        SET_GRAPHIC,
        SET_GRAPHIC_NEWMENU,
        SET_TEXTBOX_NEWMENU,
        GRAPHIC_DIRECTORYUP,
        GRAPHIC_DIRECTORYDOWN,
        GRAPHIC_DIRECTORYSET,
        ADD2STRINGLIST1,
        ADD2STRINGLIST2,
        ADD2INTLIST1,
        ADD2INTLIST2,
        ADD2FLOATLIST,
        REMOVEFROMSTRINGLIST1,
        REMOVEFROMSTRINGLIST2,
        REMOVEFROMINTLIST1,
        REMOVEFROMINTLIST2,
        REMOVEFROMFLOATLIST,
        SETINTVAR1,
        SETINTVAR2,
        SETFLOATVAR1,
        SETFLOATVAR2,
        SETBOOLVAR1,
        SETBOOLVAR2,
        SETSTRINGVAR1,
        SETSTRINGVAR2,
        SETSTRINGVAR3,
        SETSTRINGVAR4,
        SETSTRINGVAR1_FROMTEXTBOX,
        SETSTRINGVAR2_FROMTEXTBOX,
        SETSTRINGVAR3_FROMTEXTBOX,
        SETSTRINGVAR4_FROMTEXTBOX,              
        LAUNCH_BROWSER,
        INCREMENT_TEXTBOXASINT,
        DECREMENT_TEXTBOXASINT,
        SET_TEXTBOX2MAXVAL
    };

    
    public enum ANIMATION2D
    {
        TRANSLATE_UP,
        TRANSLATE_DOWN,
        TRANSLATE_UPDOWN,
        TRANSLATE_LEFT,
        TRANSLATE_RIGHT,
        TRANSLATE_LEFTRIGHT,
        SCALE_UP,
        SCALE_DOWN,
        SCALE_UPDOWN,
        NONE
    };

    public enum HEALTHBAR_TEXTURETYPE
    {
        Player,
        Enemy,
        Neutral
    };

    public enum PARTICLETYPE
    {
        SPRITE,
        BILLBOARD
    };

    public enum TileStatus
    {
        NONE,
        MOUSEOVER,
        POINTA,
        POINTB,
        PATH,
        // the names the game uses
        UNKNOWN = NONE,
        BEINGHOVEREDOVER = MOUSEOVER,
        /// <summary>
        /// TARGETTILE equals POINTB (3); POINTA (2) has no second name.
        /// </summary>
        TARGETTILE = POINTB
    }

    /// <summary>
    /// The default value of a LevelType field is REACHFINISHBOX (0), not NONE (3).
    /// </summary>
    public enum LevelType
    {
        REACHFINISHBOX,
        KILLALLENEMIES,
        BOTH,
        NONE
    }

    public enum EnemyLookATType
    {
        Player,
        FinishBoxMinZ,
        FinishBoxMinX,
        FinishBoxMaxZ,
        FinishBoxMaxX,
        /// <summary>
        /// MOUSEOVERTARGET (6) comes after NONE (5), so NONE is not the highest value.
        /// </summary>
        NONE,
        MOUSEOVERTARGET
    }

    public enum EnemyType
    {
        ROBOT,
        CHARACTER,
        /// <summary>
        /// TANK follows NONE, making NONE 2 and TANK 3, so a test such as "below NONE" would leave
        /// TANK out.
        /// </summary>
        NONE,
        TANK
    }

    public enum TileCollisionStatus
    {
        NONCOLLIDING,
        COLLIDING,
        /// <summary>
        /// ENEMYCOLLIDING (2) has no second name. BLOCKED and NOT_BLOCKED equal COLLIDING (1) and
        /// NONCOLLIDING (0), so a test for BLOCKED does not catch ENEMYCOLLIDING.
        /// </summary>
        ENEMYCOLLIDING,
        // the names the game uses
        BLOCKED = COLLIDING,
        NOT_BLOCKED = NONCOLLIDING
    }

    #region AnimStates

    public enum PlayerAnimStatus
    {
        Idle,
        WeaponIdle,
        Walk,
        Move,
        Tackle,
        Death,
        Quick_Attack,
        Heavy_Attack,
        Move_Attack,
        Hurt
    }

    #endregion

    #region Game status player finishes a level, ends game

    /// <summary>
    /// The default value of a PlayerGameStatus field is Death (0), not None (3), so an unset status
    /// reads as a death.
    /// </summary>
    public enum PlayerGameStatus
    {
        Death,
        ReachedFinishedBox,
        KilledAllEnemies,
        None
    }

    #endregion


}
