/*
 * Builds and runs one menu screen from a text script. The constructor reads the background, cycle
 * graphics, music, sliders, graphics, text boxes and button groups into parallel arrays. Update
 * polls the pad, keyboard and mouse each frame, animates the selected button and returns the
 * behaviours of any button that fired; the caller then reads that button's parameters through the
 * get accessors. StaticInit must run before any menu is drawn, because the SpriteBatch, font,
 * cursor, input snapshots and global transform are static and shared by every menu. Selection
 * lives in currentButtonGroup and currentButton, with -1 meaning none, and SaveScript writes the
 * arrays back in the order the constructor reads them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;
using Microsoft.Xna.Framework.Audio;
namespace JaltaTro
{    
    /// <summary>
    /// Each instance owns one screen's arrays and its selection. The hold counters, input
    /// snapshots, SpriteBatch, font, cursor and transform are static, so whichever menu runs Update
    /// or draw next sees the values the previous one left.
    /// </summary>
    public class Menu_System
    {
        /// <summary>
        /// Set when a pad A press or an Enter press fires the selected button. While it stays set,
        /// Update adds one to Counter each frame, and HandleGamePadInput uses that count to repeat
        /// a held A press.
        /// </summary>
        static bool startCounter = false;
        /// <summary>
        /// Frames since the press or since the last repeat. A repeat fires once the count passes
        /// 50, and the count is then reset to CounterRestValue rather than to zero.
        /// </summary>
        static int Counter = 0;
        /// <summary>
        /// Grows by 5 at each repeat, so each gap is 5 frames shorter. The first two repeats come
        /// 51 frames apart, then 46, then 41. With no cap, once this passes 50 a held A repeats
        /// every frame.
        /// </summary>
        static int CounterRestValue = 0;
        /// <summary>
        /// Mouse counterpart of startCounter. It is set by a fresh left click on the selected
        /// button and cleared when the left button is released.
        /// </summary>
        static bool startCounterMouse = false;
        /// <summary>
        /// Frames since the click or since the last mouse repeat. HandleMouseInput repeats the
        /// button's behaviours once this passes 20, then resets it to CounterRestValueMouse.
        /// </summary>
        static int CounterMouse = 0;
        /// <summary>
        /// Grows by 2 per repeat up to 14. The gaps between repeats of a held click are therefore
        /// 21, 21, 19, 17, 15, 13, 11 and 9 frames, then a steady 7.
        /// </summary>
        static int CounterRestValueMouse = 0;

        //Text Boxes
        int numTextBoxes; //no need to save it when save occurs
        /// <summary>
        /// Holds exactly numTextBoxes entries. AddTextBox and RemoveTextBox rebuild the array and
        /// change the count together, and every text box loop is bounded by that count.
        /// </summary>
        textBox[] txtBoxes;

        /// <summary>
        /// One drawn string, looked up by ID. MinValue and MaxValue bound the integer increment and
        /// decrement helpers. They are neither read from nor written to the script, so a box loaded
        /// by the constructor starts with both at zero until setTextBoxMinValueID or
        /// setTextBoxMaxValueID changes them.
        /// </summary>
        struct textBox
        {
            public string text;
            public Vector2 position;
            public float scale;
            public Color color;
            public string ID;
            public short MinValue;
            public short MaxValue;

            /// <summary>
            /// Copies every field of another box. AddTextBox and RemoveTextBox use it when they
            /// rebuild the array.
            /// </summary>
            public textBox(textBox toCopyFrom)
            {
                this.text = toCopyFrom.text;
                this.position = toCopyFrom.position;
                this.scale = toCopyFrom.scale;
                this.color = toCopyFrom.color;
                this.ID = toCopyFrom.ID;
                this.MinValue = toCopyFrom.MinValue;
                this.MaxValue = toCopyFrom.MaxValue;
            }
        }
        //end text boxes

        //player input
        static GamePadState currentGamePadState;
        /// <summary>
        /// Last frame's pad state, stored by Update after all three handlers have run. A button
        /// counts as newly pressed only when it is down now and was up here.
        /// </summary>
        static GamePadState oldGamePadState;
        /// <summary>
        /// Polled at the start of each Update and compared with oldKeyState to detect fresh key
        /// presses.
        /// </summary>
        static KeyboardState currentKeyState;
        /// <summary>
        /// Last frame's keyboard state, saved at the end of Update.
        /// </summary>
        static KeyboardState oldKeyState;              

        //Mouse Stuff
        static MouseState currentMouseState;
        /// <summary>
        /// Last frame's mouse state. A click fires only on a Pressed-now, Released-then edge
        /// against it.
        /// </summary>
        static MouseState oldMouseState;

        //player input

        //track name
        string currentMenuNumber;

        //background image
        Texture2D BackgroundImage;        
        /// <summary>
        /// Chooses between stretching the background over a fixed 1280 by 720 rectangle and drawing
        /// it at its own size. Only ORIGINAL_SIZE reads an offset from the script, and only
        /// ORIGINAL_SIZE lets setBGPosition change it.
        /// </summary>
        Background_Options BK_Options;
        /// <summary>
        /// Offset added to every graphic and button position, both when drawing and in the mouse
        /// hit test. It is zero for FIT_TO_SCREEN.
        /// </summary>
        Vector2 backgroundPos;

        //background music
        string backgroundMusicName;

        //button change sound
        string ButtonChangeMusicName;  

        //Sliders
        int NumberSliders;
        /// <summary>
        /// A slider measured in its own units. draw maps value onto the width of BGTex, and
        /// incrementSlider and decrementSlider move value by step while keeping it within Min and
        /// Max.
        /// </summary>
        struct Slider
        {
            public Texture2D BGTex;
            public Texture2D Tex;
            public float Min;
            public float Max;
            public float step;
            public float value;
            public Vector2 position;
            public string Identifier;
        }
        /// <summary>
        /// Stays null when the script declares no sliders. The loops over it stop at NumberSliders,
        /// so they do not read it in that case.
        /// </summary>
        Slider[] sliders;        

        //generic Graphics
        int NumberGraphics;
        /// <summary>
        /// One placed image. readLineInfo keeps the name exactly as the script gave it, NULL
        /// included, so SaveScript can write it back. Image is null for NULL. An UnlockLevel above
        /// Graphics_Settings.GameUnlockLevel draws an X mark over the image and blocks buttons that
        /// have CheckNullGraphic set.
        /// </summary>
        struct Graphic
        {
            public string readLineInfo;
            public Texture2D Image;
            public Vector2 Start_Position;
            public int UnlockLevel;
        }
        /// <summary>
        /// Null when the script has no graphics. Cycle sets and SET_GRAPHIC buttons address entries
        /// by index.
        /// </summary>
        Graphic[] graphics;

        //buttons
        public int NumButtonGroups;
        /// <summary>
        /// Button count per group, parallel to buttons. Most loops over a group are bounded by this
        /// count rather than by the array length.
        /// </summary>
        public int[] NumberButtons;
        /// <summary>
        /// Everything one button needs. behaviour and singleDounbleClickFlag are parallel, one flag
        /// per behaviour. Each parameter field holds the value parsed for the behaviour kind that
        /// uses it, so two behaviours of the same kind on one button share one field. The cycle
        /// graphic keys and values are the exception: they are lists, appended in behaviour order.
        /// </summary>
        struct Button
        {
            public Texture2D Image;
            public Vector2 Position;
            /// <summary>
            /// Gamepad button that selects this button and fires it directly. Buttons.BigButton
            /// turns that shortcut off in HandleGamePadInput.
            /// </summary>
            public Buttons button;            
            public Button_Behaviour[] behaviour;
            /// <summary>
            /// True for behaviours written with a DOUBLECLICK_ prefix. Such a behaviour is left out
            /// of the first press of a button and returned only when the same button index is
            /// pressed again.
            /// </summary>
            public bool[] singleDounbleClickFlag;
            /// <summary>
            /// Drawn behind the selected button and stretched to its drawn size. It is null when
            /// the script says NULL.
            /// </summary>
            public Texture2D ButtonHightlight;
            /// <summary>
            /// Animation Update plays while this button is selected. It moves the button away from
            /// currentButtonOriginalPos or changes scale.
            /// </summary>
            public ANIMATION2D RolloverAction;
            /// <summary>
            /// Limit of the rollover: pixels for the translations, or how far scale may rise above
            /// or fall below 1 for the scale actions.
            /// </summary>
            public float distance;
            /// <summary>
            /// Amount the rollover moves the button, or changes scale, on each Update.
            /// </summary>
            public float speed;

            //behaviour variables
            public string MenuID; //used to track which menu file to load
            public string playerName;
            public int LevelID;
            public int SliderID;
            public string parametreName;
            public string ADD2StringList1Value; //used for string 1 list
            public string ADD2StringList2Value; //used for string 2 list
            public int ADD2IntList1Value; //used for int 1 list
            public int ADD2IntList2Value; //used for int 2 list
            public float ADD2FloatListValue; //used for float list
            public int SETIntVar1;
            public int SETIntVar2;
            public float SETFloatVar1;
            public float SETFloatVar2;
            public bool SETBoolVar1;
            public bool SETBoolVar2;
            public string SETStringVar1;
            public string SETStringVar2;
            public string SETStringVar3;
            public string SETStringVar4;
            public string setGraphicName;
            public int setGraphicIndex;
            public bool zMarkFlag;
            public bool yMarkFlag;
            /// <summary>
            /// Filled in behaviour order by the three GRAPHIC_DIRECTORY behaviours.
            /// getBehaviourValues and SaveScript walk the behaviours with a running counter to pair
            /// each one with its entry here.
            /// </summary>
            public IList<string> cycleGraphicKey;
            /// <summary>
            /// Only GRAPHIC_DIRECTORYSET adds here, so this list can be shorter than
            /// cycleGraphicKey. The walkers keep a separate counter for it.
            /// </summary>
            public IList<string> cycleGraphicValue;

            /// <summary>
            /// When this exceeds Graphics_Settings.GameUnlockLevel at load, the constructor
            /// replaces the button's behaviours with a single NULL, which draw then covers with an
            /// X mark.
            /// </summary>
            public int UnlockLevel;
            /// <summary>
            /// NULL or null means no tooltip. In that case the script carries no tooltip position
            /// lines, and draw shows nothing.
            /// </summary>
            public string TOOLTIP;
            public Vector2 ToolTipPos;
            /// <summary>
            /// When set, pressing the button yields an empty behaviour list while any graphic's
            /// UnlockLevel exceeds Graphics_Settings.GameUnlockLevel.
            /// </summary>
            public bool CheckNullGraphic;
            public string browserURL;
            /// <summary>
            /// ID of the text box acted on by INCREMENT_TEXTBOXASINT, DECREMENT_TEXTBOXASINT,
            /// SET_TEXTBOX2MAXVAL and SET_TEXTBOX_NEWMENU. Lookups compare it with textBox.ID and
            /// take the first match.
            /// </summary>
            public string textBoxID;
            /// <summary>
            /// Text stored by SET_TEXTBOX_NEWMENU, handed out by getButtonSetTextBoxText.
            /// </summary>
            public string textBoxText;
            /// <summary>
            /// Text box ID stored for SETSTRINGVAR1_FROMTEXTBOX. Only the ID is kept, and
            /// getButtonSetTextBoxID_forString1 hands it out; the next three fields do the same for
            /// strings 2 to 4.
            /// </summary>
            public string textBoxID_ForString1;
            public string textBoxID_ForString2;
            public string textBoxID_ForString3;
            public string textBoxID_ForString4;
            public bool enabled; //used to check if button is pressable or not
            public bool visible; //used to check if button is visible or not
        }

        /// <summary>
        /// Jagged array with one inner array per group. A group with no buttons holds an empty
        /// array rather than null.
        /// </summary>
        Button[][] buttons;
        /// <summary>
        /// Group of the selected button. Together with currentButton it is -1 when nothing is
        /// selected, and the code tests the two together before indexing.
        /// </summary>
        int currentButtonGroup = -1;
        int currentButton = -1;
        /// <summary>
        /// Shared by all ping-pong rollovers. True moves the button up or left or grows it, and
        /// false moves the other way. It is not reset when the selection changes, so a new button
        /// can start mid-swing.
        /// </summary>
        bool direction = true;
        /// <summary>
        /// Where the selected button sat before its rollover began. Navigation writes it back to
        /// the button before moving on, so an animated button returns to its place.
        /// </summary>
        Vector2 currentButtonOriginalPos;
        /// <summary>
        /// Button index of the last press, starting at -1 so the first press of any button counts
        /// as a first press. Only the index is stored, not the group.
        /// </summary>
        int LastPressedButton = -1;

        /// <summary>
        /// Created in StaticInit. Every draw method opens and closes its own Begin and End pairs on
        /// it.
        /// </summary>
        static SpriteBatch SB;
        /// <summary>
        /// Font used for text boxes, tooltips and DrawSpecialString, loaded in StaticInit.
        /// </summary>
        static SpriteFont SF;

        /// <summary>
        /// Drawn over locked graphics and over buttons that have a NULL behaviour. It is loaded by
        /// each constructor from a fixed file name.
        /// </summary>
        Texture2D xMark;
        /// <summary>
        /// Drawn over any button whose zMarkFlag is set.
        /// </summary>
        Texture2D zMark;
        /// <summary>
        /// Drawn over the one button whose yMarkFlag is set.
        /// </summary>
        Texture2D yMark;
        /// <summary>
        /// True while a button carries the Y mark. Only one button carries it at a time.
        /// </summary>
        bool yMarkShown = false;
        /// <summary>
        /// Device the shared SpriteBatch is created on.
        /// </summary>
        static GraphicsDevice DEVICE;
        /// <summary>
        /// Cursor texture shared by all menus. draw and DrawCursor place it at the raw mouse
        /// position.
        /// </summary>
        public static Texture2D MenuCursor;
        /// <summary>
        /// Set when the mouse selects a button. The next frame the mouse is over no button, the
        /// selection is cleared. Keyboard and pad navigation reset this flag, so a selection made
        /// with them survives the mouse moving away.
        /// </summary>
        bool deselectMouse = false;
        /// <summary>
        /// Draw multiplier for the selected button only. It is reset to 1 on each selection change
        /// and changed only by the SCALE rollovers.
        /// </summary>
        float scale;

        //graphic cycle stuff
        string[] cycleGraphicsDirectoryName;
        /// <summary>
        /// A folder of textures that can be stepped through in place of one entry in graphics.
        /// Index names that graphics slot, currentIndex the texture shown, number the texture
        /// count, UnlockLevel one level per texture taken from its file name, and key the folder
        /// name used for lookups.
        /// </summary>
        struct CycleGraphics
        {
            public int Index;
            public int currentIndex;
            public int number;
            public Texture2D[] cycleGraphicsTextures;
            public int[] UnlockLevel;
            public string key;
        }
        /// <summary>
        /// Parallel to cycleGraphicsDirectoryName. AddCycleGraphic and RemoveCycleGraphics rebuild
        /// both arrays together.
        /// </summary>
        CycleGraphics[] cycle_Graphics;
        /// <summary>
        /// Count for both cycle arrays. Loops use it instead of the array lengths.
        /// </summary>
        int NumberCycleGraphics = 0;

        /// <summary>
        /// Applied to every sprite batch except the cursor's. The hit tests also use it to map
        /// button and background boxes into screen space so they line up with the mouse.
        /// </summary>
        static Matrix GlobalTransMatrix;
        
        /// <summary>
        /// Only two modes exist, and any script or setBGType value other than FIT_TO_SCREEN maps to
        /// ORIGINAL_SIZE.
        /// </summary>
        enum Background_Options
        {
            FIT_TO_SCREEN,
            ORIGINAL_SIZE
        };

        /// <summary>
        /// Sets up the shared device, transform, SpriteBatch, font and cursor for every menu. It
        /// must run before any menu is drawn, since draw uses SB and SF without checking them.
        /// </summary>
        public static void StaticInit(GraphicsDevice device, ContentManager Content, Matrix globaltrans)
        {
            DEVICE = device;
            GlobalTransMatrix = globaltrans;
            SB = new SpriteBatch(DEVICE);
            SF = Content.Load<SpriteFont>(@".\Font\Menu");
            MenuCursor = Content.Load<Texture2D>(@".\Cursor\cursor_menu");
        }

        /// <summary>
        /// Replaces the transform for all menus at once, because the field is static. The next draw
        /// and the next hit test use the new value.
        /// </summary>
        public static void setGlobal2DTransformation(ref Matrix globaltrans)
        {
            GlobalTransMatrix = globaltrans;
        }
        /// <summary>
        /// Loads one menu screen from "./Content/Menu/Scripts/&lt;name&gt;.txt". The script is a
        /// flat sequence of values read strictly in order: background, background mode, cycle
        /// graphics, music, an ignored viewport line, sliders, graphics, text boxes, then button
        /// groups. Counts come before their items, so each count must match the number of item
        /// blocks that follow it.
        /// </summary>
        public Menu_System(String ScriptFileName)
        {
            // Kept so SaveScript writes back to the same file and getCurrentMenuScript can report
            // the name.
            currentMenuNumber = ScriptFileName;

            String SCRIPT_FOLDER_NAME = @"./Content/Menu/Scripts/";
            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";

            String ScriptPathName = SCRIPT_FOLDER_NAME + ScriptFileName + ".txt";

            // Each getLineValueFromScript call consumes the next line that is neither blank nor a
            // comment, so the order of reads below is the script format itself.
            StreamReader reader = new StreamReader(ScriptPathName);

            // First value: the background texture name, without folder or extension.
            String lineInfo = getLineValueFromScript(ref reader);

            // A name with no matching file, NULL included, leaves BackgroundImage null. That turns
            // off the background draw and makes IsMouseOnMenu return false.
            lineInfo = TEXTURES_FOLDER_NAME + lineInfo  + ".xnb" ;
            if (File.Exists(lineInfo))
            {
                BackgroundImage = Asset_Handler.getTextureFromFilePath(lineInfo);
                // Tag keeps the bare name so SaveScript writes it back in the form it was read.
                BackgroundImage.Tag = Path.GetFileNameWithoutExtension(lineInfo);
            }
            else
            {
                BackgroundImage = null;
            }
            
            //get background stuff
            lineInfo = getLineValueFromScript(ref reader);
            // Any other value selects ORIGINAL_SIZE and must be followed by two lines for the X
            // and Y offset.
            if (lineInfo == "FIT_TO_SCREEN")
            {
                BK_Options = Background_Options.FIT_TO_SCREEN;
                backgroundPos.X = 0;
                backgroundPos.Y = 0;
            }
            else
            {
                BK_Options = Background_Options.ORIGINAL_SIZE;

                lineInfo = getLineValueFromScript(ref reader);
                backgroundPos.X = float.Parse(lineInfo, CultureInfo.InvariantCulture);

                lineInfo = getLineValueFromScript(ref reader);
                backgroundPos.Y = float.Parse(lineInfo, CultureInfo.InvariantCulture); 
            }            

            lineInfo = getLineValueFromScript(ref reader);
            // Each cycle set takes two lines: the folder name, then the graphics slot it drives.
            // The textures are loaded later, once graphics exists.
            NumberCycleGraphics = int.Parse(lineInfo, CultureInfo.InvariantCulture);
            cycle_Graphics = new CycleGraphics[NumberCycleGraphics];
            cycleGraphicsDirectoryName = new string[NumberCycleGraphics];
            for (int i = 0; i < NumberCycleGraphics; ++i)
            {
                cycleGraphicsDirectoryName[i] = getLineValueFromScript(ref reader);
                lineInfo = getLineValueFromScript(ref reader);
                cycle_Graphics[i].Index = int.Parse(lineInfo, CultureInfo.InvariantCulture);
            }            

            //get music stuff
            backgroundMusicName = getLineValueFromScript(ref reader);
            // Played whenever navigation or the mouse changes the selected button.
            ButtonChangeMusicName = getLineValueFromScript(ref reader);
            // Background music is stopped and restarted only when Sound_Handler.containsBG returns
            // false for the name and the name is not null in any letter case.
            if (!Sound_Handler.containsBG(backgroundMusicName)
                && backgroundMusicName.ToLowerInvariant() != "null")
            {
                Sound_Handler.stopALLBackgroundSounds();
                Sound_Handler.Play(backgroundMusicName, SoundEmitterType.BackGround, 1, Vector3.Zero);
            }
            
            //Read 3DViewport stuff
            getLineValueFromScript(ref reader);
                                   
            //sliders     
            lineInfo = getLineValueFromScript(ref reader);
            // With zero sliders the array stays null, and the sliders block below is absent from
            // the script.
            NumberSliders = int.Parse(lineInfo, CultureInfo.InvariantCulture);
            
            if (NumberSliders > 0)
            {
                sliders = new Slider[NumberSliders];
                for (int k = 0; k < NumberSliders; ++k)
                {
                    // Each slider block is nine lines: background texture, pointer texture, min,
                    // max, step, value, X, Y and identifier.
                    lineInfo = getLineValueFromScript(ref reader);
                    sliders[k].BGTex = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + lineInfo + ".xnb");
                    // Tag keeps the bare name for SaveScript and getSliderBGName.
                    sliders[k].BGTex.Tag = lineInfo;

                    lineInfo = getLineValueFromScript(ref reader);
                    sliders[k].Tex = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + lineInfo + ".xnb");
                    sliders[k].Tex.Tag = lineInfo;

                    // These six numbers are parsed with the current culture, while every other
                    // number in the script is parsed with the invariant culture.
                    sliders[k].Min = float.Parse(getLineValueFromScript(ref reader));
                    sliders[k].Max = float.Parse(getLineValueFromScript(ref reader));
                    sliders[k].step = float.Parse(getLineValueFromScript(ref reader));
                    sliders[k].value = float.Parse(getLineValueFromScript(ref reader));
                    sliders[k].position = new Vector2(float.Parse(getLineValueFromScript(ref reader)), float.Parse(getLineValueFromScript(ref reader)));

                    sliders[k].Identifier = getLineValueFromScript(ref reader);
                }
            }            

            //Graphics
            lineInfo = getLineValueFromScript(ref reader);
            // A count of zero or less sets graphics to null, and no graphic blocks follow.
            NumberGraphics = int.Parse(lineInfo, CultureInfo.InvariantCulture);
            if (NumberGraphics > 0)
            {
                graphics = new Graphic[NumberGraphics];
                for (int j = 0; j < NumberGraphics; ++j)
                {
                    // A graphic block is three lines: texture name or NULL, then X and Y.
                    String readLine = getLineValueFromScript(ref reader);
                    graphics[j].readLineInfo = readLine;
                    if (readLine == "NULL" || readLine == "null")
                    {
                        graphics[j].Image = null;                        
                    }
                    else
                    {
                        graphics[j].Image = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + readLine + ".xnb");
                    }
                    // Scripted graphics start unlocked. Only a cycle set assigned to this slot
                    // gives it a nonzero UnlockLevel.
                    graphics[j].UnlockLevel = 0;
                    float x = float.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);
                    float y = float.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);
                    graphics[j].Start_Position = new Vector2(x, y);
                }
            }
            else
            {
                NumberGraphics = 0;
                graphics = null;
            }

            // Must come after the graphics section, because it writes each set's first texture and
            // unlock level into graphics at that set's Index.
            loadCycleGraphicsTextures(cycleGraphicsDirectoryName);

            //textboxes
            numTextBoxes = int.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);
            txtBoxes = new textBox[numTextBoxes];
            for (int j = 0; j < numTextBoxes; ++j)
            {
                txtBoxes[j] = new textBox();
                txtBoxes[j].text = getLineValueFromScript(ref reader);
                // Positions are read as whole numbers, so a fractional value here throws
                // FormatException.
                txtBoxes[j].position = new Vector2(Int32.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture), Int32.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture));
                txtBoxes[j].scale = float.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);
                txtBoxes[j].color = new Microsoft.Xna.Framework.Color(Byte.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture), Byte.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture), Byte.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture));
                txtBoxes[j].ID = getLineValueFromScript(ref reader);
            }

            lineInfo = getLineValueFromScript(ref reader);
            // Group count, followed for each group by its button count and then its button blocks.
            NumButtonGroups = int.Parse(lineInfo, CultureInfo.InvariantCulture);
            NumberButtons = new int[NumButtonGroups];
            buttons = new Button[NumButtonGroups][];

            for (int group = 0; group < NumButtonGroups; ++group)
            {
                lineInfo = getLineValueFromScript(ref reader);
                NumberButtons[group] = int.Parse(lineInfo, CultureInfo.InvariantCulture);

                // A group with zero buttons gets an empty array, and the other groups are kept.
                if (NumberButtons[group] > 0)
                {                    
                    buttons[group] = new Button[NumberButtons[group]];
                    for (int i = 0; i < NumberButtons[group]; ++i)
                    {
                        // Created before the behaviours are parsed, because setBehaviourValues
                        // appends to these lists.
                        buttons[group][i].cycleGraphicKey = new List<string>();
                        buttons[group][i].cycleGraphicValue = new List<string>();

                        lineInfo = getLineValueFromScript(ref reader);
                        // Button texture name. Its Tag gives getButtonNames and SaveScript the
                        // bare name.
                        buttons[group][i].Image = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + lineInfo + ".xnb");
                        buttons[group][i].Image.Tag = lineInfo;
                        float x = float.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);
                        float y = float.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);
                        buttons[group][i].Position = new Vector2(x, y);
                        lineInfo = getLineValueFromScript(ref reader);
                        // Gamepad shortcut name, converted by
                        // TextParser.getGamepadButtonFromString.
                        buttons[group][i].button = TextParser.getGamepadButtonFromString(lineInfo);
                        buttons[group][i].zMarkFlag = false;

                        // Number of behaviour lines that follow. Each one may start with
                        // DOUBLECLICK_.
                        int behaviourLength = int.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);

                        buttons[group][i].behaviour = new Button_Behaviour[behaviourLength];
                        buttons[group][i].singleDounbleClickFlag = new bool[behaviourLength];

                        for (int j = 0; j < behaviourLength; ++j)
                        {
                            lineInfo = getLineValueFromScript(ref reader);

                            Button_Behaviour behaviour = Button_Behaviour.NULL;
                            buttons[group][i].behaviour[j] = Button_Behaviour.NULL;
                            buttons[group][i].singleDounbleClickFlag[j] = false;

                            // The DOUBLECLICK_ prefix is removed before classification and
                            // remembered in the parallel flag. The rest of the line still carries
                            // the behaviour's own prefix, which setBehaviourValues strips.
                            if (lineInfo.Contains("DOUBLECLICK"))
                            {
                                lineInfo = lineInfo.Replace("DOUBLECLICK_", "");

                                behaviour = buttons[group][i].behaviour[j] = getButtonBehaviourFromString(lineInfo);
                                buttons[group][i].singleDounbleClickFlag[j] = true;
                            }
                            else
                            {
                                behaviour = buttons[group][i].behaviour[j] = getButtonBehaviourFromString(lineInfo);
                            }

                            // Called for every line, so GOTO_MENU_options stores options in
                            // MenuID. Behaviours that take no parameter leave the fields
                            // untouched.
                            setBehaviourValues(behaviour, lineInfo, group, i);
                        }                       
                        
                        // Highlight texture name, or NULL.
                        lineInfo = getLineValueFromScript(ref reader);
                        if (lineInfo == "NULL" || lineInfo == "null")
                        {
                            buttons[group][i].ButtonHightlight = null;
                        }
                        else
                        {
                            // Highlights are loaded from a .png path, while every other texture
                            // here uses .xnb.
                            buttons[group][i].ButtonHightlight = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + lineInfo + ".png");
                            buttons[group][i].ButtonHightlight.Tag = lineInfo;
                        }
                        // Read and discarded; SaveScript writes NULL in its place.
                        getLineValueFromScript(ref reader);
                        
                        // Tooltip text is passed through TextParser.getStringFromString before it
                        // is stored or compared.
                        buttons[group][i].TOOLTIP = TextParser.getStringFromString(getLineValueFromScript(ref reader));

                        // A NULL tooltip has no position lines, so it makes the button block two
                        // lines shorter.
                        if (buttons[group][i].TOOLTIP != "NULL" && buttons[group][i].TOOLTIP != "null")
                        {
                            buttons[group][i].ToolTipPos.X = float.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);
                            buttons[group][i].ToolTipPos.Y = float.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);                            
                        }
                        buttons[group][i].UnlockLevel = TextParser.getIntFromString(getLineValueFromScript(ref reader));
                        // A locked button keeps its parsed parameter fields, but its behaviours
                        // become a single NULL. The flag array keeps its old length, which can
                        // make it longer than behaviour.
                        if (buttons[group][i].UnlockLevel > Graphics_Settings.GameUnlockLevel)
                        {
                            buttons[group][i].behaviour = new Button_Behaviour[1];
                            buttons[group][i].behaviour[0] = Button_Behaviour.NULL;
                        }

                        // An unrecognised name leaves RolloverAction at default(ANIMATION2D).
                        lineInfo = getLineValueFromScript(ref reader);
                        if (lineInfo == "TRANSLATE_UP")
                            buttons[group][i].RolloverAction = ANIMATION2D.TRANSLATE_UP;
                        else if (lineInfo == "TRANSLATE_DOWN")
                            buttons[group][i].RolloverAction = ANIMATION2D.TRANSLATE_DOWN;
                        else if (lineInfo == "TRANSLATE_UPDOWN")
                            buttons[group][i].RolloverAction = ANIMATION2D.TRANSLATE_UPDOWN;
                        else if (lineInfo == "TRANSLATE_LEFT")
                            buttons[group][i].RolloverAction = ANIMATION2D.TRANSLATE_LEFT;
                        else if (lineInfo == "TRANSLATE_RIGHT")
                            buttons[group][i].RolloverAction = ANIMATION2D.TRANSLATE_RIGHT;
                        else if (lineInfo == "TRANSLATE_LEFTRIGHT")
                            buttons[group][i].RolloverAction = ANIMATION2D.TRANSLATE_LEFTRIGHT;
                        else if (lineInfo == "SCALE_UP")
                            buttons[group][i].RolloverAction = ANIMATION2D.SCALE_UP;
                        else if (lineInfo == "SCALE_DOWN")
                            buttons[group][i].RolloverAction = ANIMATION2D.SCALE_DOWN;
                        else if (lineInfo == "SCALE_UPDOWN")
                            buttons[group][i].RolloverAction = ANIMATION2D.SCALE_UPDOWN;

                        // Rollover distance and speed, then the CheckNullGraphic flag through
                        // TextParser.getBoolFromString.
                        buttons[group][i].distance = float.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);
                        buttons[group][i].speed = float.Parse(getLineValueFromScript(ref reader), CultureInfo.InvariantCulture);
                        buttons[group][i].CheckNullGraphic = TextParser.getBoolFromString(getLineValueFromScript(ref reader));
                    buttons[group][i].enabled = true; //by default it is true since _ different menus might need that button
                    buttons[group][i].visible = true;
                }
                    // Selection starts cleared so nothing is highlighted until input picks a
                    // button. The anchor is set from the group's first button, and this block runs
                    // again for each group that has buttons.
                    currentButtonGroup = -1; //first time current button Will be buttno 0
                    currentButton = -1;
                    currentButtonOriginalPos = buttons[group][0].Position;
                    scale = 1f;
                }
                else
                {
                    buttons[group] = new Button[0];
                }

            }

            // The three mark textures come from fixed file names, so every menu needs them in its
            // textures folder.
            xMark = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + @"Xmark.xnb");
            zMark = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + @"Zmark.xnb");
            yMark = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + @"Ymark.xnb");

            // Closed only after the last button group, since every section is read from this one
            // reader.
            reader.Close();
            reader.Dispose();
        }

        /// <summary>
        /// Strips the behaviour's own prefix from a script line and parses what remains into the
        /// matching Button field; for example SET_LEVEL_3 gives LevelID 3. Replace removes every
        /// occurrence of the prefix, not only the leading one. Numeric and bool parse failures
        /// throw, and behaviours without a case, such as GAME_START, change nothing. setBehaviours
        /// calls it too, so values passed there must carry their prefix.
        /// </summary>
        public void setBehaviourValues(Button_Behaviour behaviour, String LineInfoFromScript, int groupIndex, int ButtonIndex)
        {
            switch (behaviour)
            {
                //Beraring strings
                case Button_Behaviour.SET_PLAYER:
                    // Everything after the prefix, underscores included, becomes the player name.
                    LineInfoFromScript = LineInfoFromScript.Replace("SET_PLAYER_", "");
                    buttons[groupIndex][ButtonIndex].playerName = LineInfoFromScript;
                    break;
                case Button_Behaviour.SET_LEVEL:
                    LineInfoFromScript = LineInfoFromScript.Replace("SET_LEVEL_", "");
                    // The level must be an integer in the invariant culture.
                    buttons[groupIndex][ButtonIndex].LevelID = int.Parse(LineInfoFromScript, CultureInfo.InvariantCulture);
                    break;
                case Button_Behaviour.SET_SLIDERUP:
                    LineInfoFromScript = LineInfoFromScript.Replace("SET_SLIDERUP_", "");
                    // SliderID is later used directly as an index into sliders by getSliderValue.
                    // SET_SLIDERUP and SET_SLIDERDOWN share this one field.
                    buttons[groupIndex][ButtonIndex].SliderID = int.Parse(LineInfoFromScript, CultureInfo.InvariantCulture);
                    break;
                case Button_Behaviour.SET_SLIDERDOWN:
                    LineInfoFromScript = LineInfoFromScript.Replace("SET_SLIDERDOWN_", "");
                    buttons[groupIndex][ButtonIndex].SliderID = int.Parse(LineInfoFromScript, CultureInfo.InvariantCulture);
                    break;

                //Adding and removing from lists
                case Button_Behaviour.ADD2STRINGLIST1:
                    // The list values are stored as given; only the caller adds them to any list.
                    LineInfoFromScript = LineInfoFromScript.Replace("ADD2STRINGLIST1_", "");
                    buttons[groupIndex][ButtonIndex].ADD2StringList1Value = LineInfoFromScript;
                    break;
                case Button_Behaviour.ADD2STRINGLIST2:
                    LineInfoFromScript = LineInfoFromScript.Replace("ADD2STRINGLIST2_", "");
                    buttons[groupIndex][ButtonIndex].ADD2StringList2Value = LineInfoFromScript;
                    break;
                case Button_Behaviour.ADD2INTLIST1:
                    LineInfoFromScript = LineInfoFromScript.Replace("ADD2INTLIST1_", "");
                    // Integer list values must parse in the invariant culture.
                    buttons[groupIndex][ButtonIndex].ADD2IntList1Value = int.Parse(LineInfoFromScript, CultureInfo.InvariantCulture);
                    break;
                case Button_Behaviour.ADD2INTLIST2:
                    LineInfoFromScript = LineInfoFromScript.Replace("ADD2INTLIST2_", "");
                    buttons[groupIndex][ButtonIndex].ADD2IntList2Value = int.Parse(LineInfoFromScript, CultureInfo.InvariantCulture);
                    break;
                case Button_Behaviour.ADD2FLOATLIST:
                    LineInfoFromScript = LineInfoFromScript.Replace("ADD2FLOATLIST_", "");
                    buttons[groupIndex][ButtonIndex].ADD2FloatListValue = float.Parse(LineInfoFromScript, CultureInfo.InvariantCulture);
                    break;

                    //setting variables
                case Button_Behaviour.SETINTVAR1:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETINTVAR1_", "");
                    buttons[groupIndex][ButtonIndex].SETIntVar1 = int.Parse(LineInfoFromScript, CultureInfo.InvariantCulture);
                    break;
                case Button_Behaviour.SETINTVAR2:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETINTVAR2_", "");
                    buttons[groupIndex][ButtonIndex].SETIntVar2 = int.Parse(LineInfoFromScript, CultureInfo.InvariantCulture);
                    break;
                case Button_Behaviour.SETFLOATVAR1:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETFLOATVAR1_", "");
                    buttons[groupIndex][ButtonIndex].SETFloatVar1 = float.Parse(LineInfoFromScript, CultureInfo.InvariantCulture);
                    break;
                case Button_Behaviour.SETFLOATVAR2:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETFLOATVAR2_", "");
                    buttons[groupIndex][ButtonIndex].SETFloatVar2 = float.Parse(LineInfoFromScript, CultureInfo.InvariantCulture);
                    break;
                case Button_Behaviour.SETBOOLVAR1:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETBOOLVAR1_", "");
                    // bool.Parse accepts True or False in any letter case and throws on anything
                    // else.
                    buttons[groupIndex][ButtonIndex].SETBoolVar1 = bool.Parse(LineInfoFromScript);
                    break;
                case Button_Behaviour.SETBOOLVAR2:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETBOOLVAR2_", "");
                    buttons[groupIndex][ButtonIndex].SETBoolVar2 = bool.Parse(LineInfoFromScript);
                    break;
                case Button_Behaviour.SETSTRINGVAR1:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETSTRINGVAR1_", "");
                    // String variable values keep any underscores after the prefix.
                    buttons[groupIndex][ButtonIndex].SETStringVar1 = LineInfoFromScript;
                    break;
                case Button_Behaviour.SETSTRINGVAR2:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETSTRINGVAR2_", "");
                    buttons[groupIndex][ButtonIndex].SETStringVar2 = LineInfoFromScript;
                    break;
                case Button_Behaviour.SETSTRINGVAR3:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETSTRINGVAR3_", "");
                    buttons[groupIndex][ButtonIndex].SETStringVar3 = LineInfoFromScript;
                    break;
                case Button_Behaviour.SETSTRINGVAR4:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETSTRINGVAR4_", "");
                    buttons[groupIndex][ButtonIndex].SETStringVar4 = LineInfoFromScript;
                    break;

                case Button_Behaviour.SETSTRINGVAR1_FROMTEXTBOX:
                    // Only the text box ID is stored; the caller reads that box's text through
                    // getButtonSetTextBoxID_forString1 and the text box accessors.
                    LineInfoFromScript = LineInfoFromScript.Replace("SETSTRINGVAR1_FROMTEXTBOX_", "");
                    buttons[groupIndex][ButtonIndex].textBoxID_ForString1 = LineInfoFromScript;
                    break;
                case Button_Behaviour.SETSTRINGVAR2_FROMTEXTBOX:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETSTRINGVAR2_FROMTEXTBOX_", "");
                    buttons[groupIndex][ButtonIndex].textBoxID_ForString2 = LineInfoFromScript;
                    break;
                case Button_Behaviour.SETSTRINGVAR3_FROMTEXTBOX:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETSTRINGVAR3_FROMTEXTBOX_", "");
                    buttons[groupIndex][ButtonIndex].textBoxID_ForString3 = LineInfoFromScript;
                    break;
                case Button_Behaviour.SETSTRINGVAR4_FROMTEXTBOX:
                    LineInfoFromScript = LineInfoFromScript.Replace("SETSTRINGVAR4_FROMTEXTBOX_", "");
                    buttons[groupIndex][ButtonIndex].textBoxID_ForString4 = LineInfoFromScript;
                    break;

                case Button_Behaviour.GOTO_MENU:
                    LineInfoFromScript = LineInfoFromScript.Replace("GOTO_MENU_", "");
                    // GOTO_MENU and NEW_MENU share MenuID, which getMenuNumber hands out.
                    buttons[groupIndex][ButtonIndex].MenuID = LineInfoFromScript;
                    break;
                case Button_Behaviour.NEW_MENU:
                    LineInfoFromScript = LineInfoFromScript.Replace("NEW_MENU_", "");
                    buttons[groupIndex][ButtonIndex].MenuID = LineInfoFromScript;
                    break;
                case Button_Behaviour.SAVE_SETTINGS:
                    // Lines for this behaviour are classified by "SAVE_SETTINGS", and both
                    // "SAVE_SETTINGS_" and "SAVE_PARAMETER_" are removed here.
                    LineInfoFromScript = LineInfoFromScript.Replace("SAVE_SETTINGS_", "").Replace("SAVE_PARAMETER_", "");
                    buttons[groupIndex][ButtonIndex].parametreName = LineInfoFromScript;
                    break;
                case Button_Behaviour.SET_GRAPHIC:
                    LineInfoFromScript = LineInfoFromScript.Replace("SET_GRAPHIC_", "");
                    // The remainder is split at its first underscore: SET_GRAPHIC_2_logo_big gives
                    // setGraphicIndex 2 and setGraphicName logo_big. With no underscore, IndexOf
                    // returns -1 and Substring throws.
                    buttons[groupIndex][ButtonIndex].setGraphicIndex = int.Parse(LineInfoFromScript.Substring(0, LineInfoFromScript.IndexOf("_")), CultureInfo.InvariantCulture);
                    buttons[groupIndex][ButtonIndex].setGraphicName = LineInfoFromScript.Substring(LineInfoFromScript.IndexOf("_") + 1);
                    break;
                case Button_Behaviour.SET_GRAPHIC_NEWMENU:
                    // Replace removes the whole SET_GRAPHIC_NEWMENU_ prefix, so the split works as
                    // it does for SET_GRAPHIC.
                    LineInfoFromScript = LineInfoFromScript.Replace("SET_GRAPHIC_NEWMENU_", "");
                    buttons[groupIndex][ButtonIndex].setGraphicIndex = int.Parse(LineInfoFromScript.Substring(0, LineInfoFromScript.IndexOf("_")), CultureInfo.InvariantCulture);
                    buttons[groupIndex][ButtonIndex].setGraphicName = LineInfoFromScript.Substring(LineInfoFromScript.IndexOf("_") + 1);
                    break;
                case Button_Behaviour.SET_TEXTBOX_NEWMENU:
                    LineInfoFromScript = LineInfoFromScript.Replace("SET_TEXTBOX_NEWMENU_", "");
                    // Text comes before the first underscore and the ID after it, so the text
                    // cannot contain an underscore while the ID can:
                    // SET_TEXTBOX_NEWMENU_5_lives_box gives text 5 and ID lives_box.
                    buttons[groupIndex][ButtonIndex].textBoxText = LineInfoFromScript.Substring(0, LineInfoFromScript.IndexOf("_"));
                    buttons[groupIndex][ButtonIndex].textBoxID = LineInfoFromScript.Substring(LineInfoFromScript.IndexOf("_") + 1);
                    break;
                case Button_Behaviour.GRAPHIC_DIRECTORYUP:
                    LineInfoFromScript = LineInfoFromScript.Replace("GRAPHIC_DIRECTORYUP_", "");
                    // Up and down store only the key, appended in behaviour order.
                    buttons[groupIndex][ButtonIndex].cycleGraphicKey.Add(LineInfoFromScript);
                    break;
                case Button_Behaviour.GRAPHIC_DIRECTORYDOWN:
                    LineInfoFromScript = LineInfoFromScript.Replace("GRAPHIC_DIRECTORYDOWN_", "");
                    buttons[groupIndex][ButtonIndex].cycleGraphicKey.Add(LineInfoFromScript);
                    break;
                case Button_Behaviour.GRAPHIC_DIRECTORYSET:
                    LineInfoFromScript = LineInfoFromScript.Replace("GRAPHIC_DIRECTORYSET_", "");
                    // Key before the first underscore, file name after it:
                    // GRAPHIC_DIRECTORYSET_hats_red_cap gives key hats and value red_cap, which
                    // setGraphics later matches against texture Names.
                    buttons[groupIndex][ButtonIndex].cycleGraphicKey.Add(LineInfoFromScript.Substring(0, LineInfoFromScript.IndexOf("_")));
                    buttons[groupIndex][ButtonIndex].cycleGraphicValue.Add(LineInfoFromScript.Substring(LineInfoFromScript.IndexOf("_") + 1));
                    break;
                case Button_Behaviour.LAUNCH_BROWSER:
                    LineInfoFromScript = LineInfoFromScript.Replace("LAUNCH_BROWSER_", "");
                    // Kept as given, underscores included; getButtonBrowserURL hands it out.
                    buttons[groupIndex][ButtonIndex].browserURL = LineInfoFromScript;
                    break;

                //increment text box as int
                case Button_Behaviour.INCREMENT_TEXTBOXASINT:
                    LineInfoFromScript = LineInfoFromScript.Replace("INCREMENT_TEXTBOXASINT_", "");
                    // The three text box behaviours share textBoxID, which the FromID helpers
                    // match against box IDs.
                    buttons[groupIndex][ButtonIndex].textBoxID = LineInfoFromScript;
                    break;
                case Button_Behaviour.DECREMENT_TEXTBOXASINT:
                    LineInfoFromScript = LineInfoFromScript.Replace("DECREMENT_TEXTBOXASINT_", "");
                    buttons[groupIndex][ButtonIndex].textBoxID = LineInfoFromScript;
                    break;

                case Button_Behaviour.SET_TEXTBOX2MAXVAL:
                    LineInfoFromScript = LineInfoFromScript.Replace("SET_TEXTBOX2MAXVAL_", "");
                    buttons[groupIndex][ButtonIndex].textBoxID = LineInfoFromScript;
                    break;
            }
        }

        /// <summary>
        /// A disabled button still draws, tinted grey. The mouse will not select it, and keyboard
        /// or pad navigation skips it through setFirstEnabledButtonAsCurrent.
        /// </summary>
        public void disableButton(int buttonGroup, int buttonIndex)
        {
            this.buttons[buttonGroup][buttonIndex].enabled = false;
        }
        public void enableButton(int buttonGroup, int buttonIndex)
        {
            this.buttons[buttonGroup][buttonIndex].enabled = true;
        }
        /// <summary>
        /// Needs a selection, since -1 indexes would throw.
        /// </summary>
        public void disableCurrentButton()
        {
            this.buttons[this.currentButtonGroup][this.currentButton].enabled = false;
        }
        public void enableCurrentButton()
        {
            this.buttons[this.currentButtonGroup][this.currentButton].enabled = true;
        }
        /// <summary>
        /// Bounded by NumberButtons, so empty groups are skipped.
        /// </summary>
        public void enableALLButtons()
        {
            for (int group = 0; group < this.NumButtonGroups; ++group)
            {                
                for (int i = 0; i < this.NumberButtons[group]; ++i)
                {
                    this.buttons[group][i].enabled = true;
                }
            }
        }

        /// <summary>
        /// An invisible button is not drawn itself, but navigation skips it. The mouse hit test
        /// does not check visibility.
        /// </summary>
        public void invisibleButton(int buttonGroup, int buttonIndex)
        {
            this.buttons[buttonGroup][buttonIndex].visible = false;
        }
        public void visibleButton(int buttonGroup, int buttonIndex)
        {
            this.buttons[buttonGroup][buttonIndex].visible = true;
        }
        /// <summary>
        /// Needs a selection, like disableCurrentButton.
        /// </summary>
        public void invisibleCurrentButton()
        {
            this.buttons[this.currentButtonGroup][this.currentButton].visible = false;
        }
        public void visibleCurrentButton()
        {
            this.buttons[this.currentButtonGroup][this.currentButton].visible = true;
        }
        public void visibleALLButtons()
        {
            for (int group = 0; group < this.NumButtonGroups; ++group)
            {
                for (int i = 0; i < this.NumberButtons[group]; ++i)
                {
                    this.buttons[group][i].visible = true;
                }
            }
        }
        /// <summary>
        /// Hides every button. setFirstEnabledButtonAsCurrent then finds none and clears the
        /// selection on the next navigation.
        /// </summary>
        public void invisibleALLButtons()
        {
            for (int group = 0; group < this.NumButtonGroups; ++group)
            {
                for (int i = 0; i < this.NumberButtons[group]; ++i)
                {
                    this.buttons[group][i].visible = false;
                }
            }
        }
        /// <summary>
        /// Returns one string per behaviour, in behaviour order, holding the parameter
        /// setBehaviourValues stored, or NONE for the behaviours listed without one. The two
        /// counters pair each GRAPHIC_DIRECTORY behaviour with its list entry. Behaviours with no
        /// case here, such as GAME_LOAD or GAME_LEVEL, add nothing, so the result can be shorter
        /// than the behaviour array.
        /// </summary>
        public List<string> getBehaviourValues(int groupIndex, int ButtonIndex)
        {
            List<string> ALLDAValues = new List<string>();
            int cycleGaphicKeyCounter = 0;
            int cycleGaphicValueCounter = 0;
            foreach (Button_Behaviour b in this.buttons[groupIndex][ButtonIndex].behaviour)
            {
                switch (b)
                {
                    case Button_Behaviour.SET_PLAYER:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].playerName);
                        break;
                    case Button_Behaviour.SET_LEVEL:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].LevelID.ToString());
                        break;
                    case Button_Behaviour.SET_SLIDERUP:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SliderID.ToString());
                        break;
                    case Button_Behaviour.SET_SLIDERDOWN:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SliderID.ToString());
                        break;
                    case Button_Behaviour.ADD2STRINGLIST1:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].ADD2StringList1Value); //used for string 1 list
                        break;
                    case Button_Behaviour.ADD2STRINGLIST2:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].ADD2StringList2Value); //used for string 2 list
                        break;
                    case Button_Behaviour.ADD2INTLIST1:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].ADD2IntList1Value.ToString()); //used for int 1 list
                        break;
                    case Button_Behaviour.ADD2INTLIST2:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].ADD2IntList2Value.ToString()); //used for int 2 list
                        break;
                    case Button_Behaviour.ADD2FLOATLIST:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].ADD2FloatListValue.ToString()); //used for float list
                        break;
                    case Button_Behaviour.REMOVEFROMSTRINGLIST1:
                        ALLDAValues.Add("NONE");
                        break;
                    case Button_Behaviour.REMOVEFROMSTRINGLIST2:
                        ALLDAValues.Add("NONE");
                        break;
                    case Button_Behaviour.REMOVEFROMINTLIST1:
                        ALLDAValues.Add("NONE");
                        break;
                    case Button_Behaviour.REMOVEFROMINTLIST2:
                        ALLDAValues.Add("NONE");
                        break;
                    case Button_Behaviour.REMOVEFROMFLOATLIST:
                        ALLDAValues.Add("NONE");
                        break;

                    case Button_Behaviour.GAME_EXIT:
                        ALLDAValues.Add("NONE");
                        break;
                    case Button_Behaviour.GAME_START:
                        ALLDAValues.Add("NONE");
                        break;
                    case Button_Behaviour.NULL:
                        ALLDAValues.Add("NONE");
                        break;
                    case Button_Behaviour.NONE:
                        ALLDAValues.Add("NONE");
                        break;
                    case Button_Behaviour.CLOSEMENU:
                        ALLDAValues.Add("NONE");
                        break;

                    //setting variables
                    case Button_Behaviour.SETINTVAR1:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SETIntVar1.ToString());
                        break;
                    case Button_Behaviour.SETINTVAR2:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SETIntVar2.ToString());
                        break;
                    case Button_Behaviour.SETFLOATVAR1:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SETFloatVar1.ToString());
                        break;
                    case Button_Behaviour.SETFLOATVAR2:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SETFloatVar2.ToString());
                        break;
                    case Button_Behaviour.SETBOOLVAR1:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SETBoolVar1.ToString());
                        break;
                    case Button_Behaviour.SETBOOLVAR2:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SETBoolVar2.ToString());
                        break;
                    case Button_Behaviour.SETSTRINGVAR1:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SETStringVar1);
                        break;
                    case Button_Behaviour.SETSTRINGVAR2:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SETStringVar2);
                        break;
                    case Button_Behaviour.SETSTRINGVAR3:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SETStringVar3);
                        break;
                    case Button_Behaviour.SETSTRINGVAR4:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].SETStringVar4);
                        break;

                    case Button_Behaviour.SETSTRINGVAR1_FROMTEXTBOX:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].textBoxID_ForString1);
                        break;
                    case Button_Behaviour.SETSTRINGVAR2_FROMTEXTBOX:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].textBoxID_ForString2);
                        break;
                    case Button_Behaviour.SETSTRINGVAR3_FROMTEXTBOX:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].textBoxID_ForString3);
                        break;
                    case Button_Behaviour.SETSTRINGVAR4_FROMTEXTBOX:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].textBoxID_ForString4);
                        break;

                    case Button_Behaviour.GOTO_MENU:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].MenuID);
                        break;
                    case Button_Behaviour.NEW_MENU:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].MenuID);
                        break;
                    case Button_Behaviour.SAVE_SETTINGS:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].parametreName);
                        break;
                    case Button_Behaviour.SET_GRAPHIC:
                        // Rebuilt as index_name, the same shape setBehaviourValues splits.
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].setGraphicIndex.ToString() + "_" + this.buttons[groupIndex][ButtonIndex].setGraphicName);
                        break;
                    case Button_Behaviour.SET_GRAPHIC_NEWMENU:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].setGraphicIndex.ToString() + "_" + this.buttons[groupIndex][ButtonIndex].setGraphicName);
                        break;
                    case Button_Behaviour.SET_TEXTBOX_NEWMENU:
                        // Rebuilt as text_ID, matching the order setBehaviourValues reads.
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].textBoxText + "_" + this.buttons[groupIndex][ButtonIndex].textBoxID);
                        break;
                    case Button_Behaviour.GRAPHIC_DIRECTORYUP:
                        // The key counter advances for all three directory behaviours, the value
                        // counter only for the set behaviour, mirroring how the lists were filled.
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].cycleGraphicKey[cycleGaphicKeyCounter]);
                        cycleGaphicKeyCounter++;
                        break;
                    case Button_Behaviour.GRAPHIC_DIRECTORYDOWN:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].cycleGraphicKey[cycleGaphicKeyCounter]);
                        cycleGaphicKeyCounter++;
                        break;
                    case Button_Behaviour.GRAPHIC_DIRECTORYSET:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].cycleGraphicKey[cycleGaphicKeyCounter] + "_" + this.buttons[groupIndex][ButtonIndex].cycleGraphicValue[cycleGaphicValueCounter]);
                        cycleGaphicKeyCounter++;
                        cycleGaphicValueCounter++;
                        break;
                    case Button_Behaviour.LAUNCH_BROWSER:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].browserURL);
                        break;
                    case Button_Behaviour.INCREMENT_TEXTBOXASINT:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].textBoxID);
                        break;
                    case Button_Behaviour.DECREMENT_TEXTBOXASINT:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].textBoxID);
                        break;
                    case Button_Behaviour.SET_TEXTBOX2MAXVAL:
                        ALLDAValues.Add(this.buttons[groupIndex][ButtonIndex].textBoxID);
                        break;
                }
            }
            return ALLDAValues;
        }

        /// <summary>
        /// Returns the next trimmed line that is not blank and does not start with //. A comment
        /// after a value on the same line stays part of the value, so comments need their own
        /// lines. At end of file ReadLine returns null and Trim throws NullReferenceException, so
        /// the counts in a script must not exceed the blocks it actually contains.
        /// </summary>
        static String getLineValueFromScript(ref StreamReader reader)
        {            
            String LineInfo = "";
            while (true)
            {
                LineInfo = reader.ReadLine().Trim();

                if ((!LineInfo.StartsWith("//"))
                    && LineInfo != "")
                {
                    break;
                }
            }
            return LineInfo;
        }

        /// <summary>
        /// Loads every cycle set again from disk, using the folder names passed in and
        /// NumberCycleGraphics. Files are taken in name order, ignoring case, and each file name is
        /// split at its last underscore into a display Name and an unlock level: hat_red_3.xnb
        /// gives Name hat_red and level 3. Each set's currentIndex is then reset to 0, and its
        /// first texture is shown in its graphics slot, so graphics must already contain that
        /// Index.
        /// </summary>
        void loadCycleGraphicsTextures(String[] DrectoryName)
        {
            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
            for (int i = 0; i < NumberCycleGraphics; ++i)
            {
                // Only .xnb files count, so other files in the folder are ignored.
                String[] dirs = Directory.GetFiles(TEXTURES_FOLDER_NAME + DrectoryName[i], @"*.xnb").OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
                cycle_Graphics[i].key = DrectoryName[i];
                // j is the texture count, also stored as number.
                int j = cycle_Graphics[i].number = dirs.Length;

                cycle_Graphics[i].cycleGraphicsTextures = new Texture2D[j];
                cycle_Graphics[i].UnlockLevel = new int[j];
                for (int k = 0; k < j; ++k)
                {
                    cycle_Graphics[i].cycleGraphicsTextures[k] = Asset_Handler.getTextureFromFilePath(dirs[k]);

                    String fileName = Path.GetFileNameWithoutExtension(dirs[k]);
                    // A file name without an underscore gives a start index of 0, and the Remove
                    // below then throws.
                    int unlockLevelStartIndex = fileName.LastIndexOf("_") + 1;
                    int unlockLevelLength = fileName.Length - unlockLevelStartIndex;
                    string unlockLevelStrVal = fileName.Substring(unlockLevelStartIndex, unlockLevelLength);
                    // Name is overwritten with the part before the level, so setGraphics and
                    // getCycleGraphicValue compare against names without the level.
                    cycle_Graphics[i].cycleGraphicsTextures[k].Name = fileName.Remove(unlockLevelStartIndex - 1, unlockLevelLength + 1);

                    // A suffix that is not an integer throws FormatException.
                    cycle_Graphics[i].UnlockLevel[k] = int.Parse(unlockLevelStrVal, CultureInfo.InvariantCulture);
                }

                cycle_Graphics[i].currentIndex = 0;
                // An empty folder leaves the array empty, and this index of 0 throws.
                graphics[cycle_Graphics[i].Index].Image = cycle_Graphics[i].cycleGraphicsTextures[cycle_Graphics[i].currentIndex];
                graphics[cycle_Graphics[i].Index].UnlockLevel = cycle_Graphics[i].UnlockLevel[cycle_Graphics[i].currentIndex];
            }            
        }

        public int getNumberGraphics()
        {
            return this.NumberGraphics;
        }

        public int getNumberCycleGraphics()
        {
            return this.NumberCycleGraphics;
        }
        /// <summary>
        /// Texture count of the first set whose key matches, or -1 when none does.
        /// </summary>
        public int getNumberCycleGraphics(String key)
        {
            for (int i = 0; i < cycle_Graphics.Length; ++i)
            {
                if (cycle_Graphics[i].key == key)
                {
                    return cycle_Graphics[i].cycleGraphicsTextures.Length;
                }
            }
            return -1;
        }

        /// <summary>
        /// Name of the texture the set currently shows, or an empty string when the set has no
        /// texture array.
        /// </summary>
        public string getCycleGraphicName(int index)
        {
            if (cycle_Graphics[index].cycleGraphicsTextures != null)
            {
                return cycle_Graphics[index].cycleGraphicsTextures[cycle_Graphics[index].currentIndex].Name;
            }            
            return "";            
        }

        /// <summary>
        /// The key is the set's folder name, as given in the script or to AddCycleGraphic.
        /// </summary>
        public string getCycleGraphicKey(int index)
        {
            return cycle_Graphics[index].key; 
        }
        /// <summary>
        /// Name of the current texture of the first set with this key, or null when no key matches.
        /// </summary>
        public string getCycleGraphicValue(String key)
        {
            int indexFromKey = -1;
            for (int i = 0; i < cycle_Graphics.Length; ++i)
            {
                if (cycle_Graphics[i].key == key)
                {
                    indexFromKey = i;
                    break;
                }
            }

            if (indexFromKey != -1)
            {
                return cycle_Graphics[indexFromKey].cycleGraphicsTextures[cycle_Graphics[indexFromKey].currentIndex].Name;
            }
            return null;
        }
        /// <summary>
        /// Same count as the keyed overload, but selected by position.
        /// </summary>
        public int getNumberCycleGraphics(int index)
        {
            return cycle_Graphics[index].cycleGraphicsTextures.Length;
        }

        public int getCurrentCycleGraphic(int index)
        {
            return cycle_Graphics[index].currentIndex;
        }
        /// <summary>
        /// currentIndex of the first matching set, or -1 when no key matches.
        /// </summary>
        public int getCurrentCycleGraphic(String key)
        {
            for (int i = 0; i < cycle_Graphics.Length; ++i)
            {
                if (cycle_Graphics[i].key == key)
                {
                    return cycle_Graphics[i].currentIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Classifies a behaviour line by substring tests in a fixed order and returns the first
        /// match, so order matters wherever one name contains another. For example, each
        /// SETSTRINGVARn_FROMTEXTBOX is tested before SETSTRINGVARn, and SET_GRAPHIC_NEWMENU before
        /// SET_GRAPHIC. Because the whole line is searched, a parameter that contains an earlier
        /// name changes the result: SETSTRINGVAR1_GAME_START classifies as GAME_START. Anything
        /// unmatched is NULL.
        /// </summary>
        public Button_Behaviour getButtonBehaviourFromString(String input)
        {
            String LineInfoFromScript = input;
            Button_Behaviour behaviour = Button_Behaviour.NULL;
            if (LineInfoFromScript.Contains("GAME_START"))
            {
                behaviour = Button_Behaviour.GAME_START;
            }
            else if (LineInfoFromScript.Contains("GAME_LEVEL"))
            {
                behaviour = Button_Behaviour.GAME_LEVEL;
            }
            else if (LineInfoFromScript.Contains("SET_PLAYER"))
            {
                behaviour = Button_Behaviour.SET_PLAYER;
            }
            else if (LineInfoFromScript.Contains("SET_LEVEL"))
            {
                behaviour = Button_Behaviour.SET_LEVEL;
            }
            else if (LineInfoFromScript.Contains("SET_SLIDERUP"))
            {
                behaviour = Button_Behaviour.SET_SLIDERUP;
            }
            else if (LineInfoFromScript.Contains("SET_SLIDERDOWN"))
            {
                behaviour = Button_Behaviour.SET_SLIDERDOWN;
            }

            //Adding and removing from lists
            else if (LineInfoFromScript.Contains("ADD2STRINGLIST1"))
            {
                behaviour = Button_Behaviour.ADD2STRINGLIST1;
            }
            else if (LineInfoFromScript.Contains("ADD2STRINGLIST2"))
            {
                behaviour = Button_Behaviour.ADD2STRINGLIST2;
            }
            else if (LineInfoFromScript.Contains("ADD2INTLIST1"))
            {
                behaviour = Button_Behaviour.ADD2INTLIST1;
            }
            else if (LineInfoFromScript.Contains("ADD2INTLIST2"))
            {
                behaviour = Button_Behaviour.ADD2INTLIST2;
            }
            else if (LineInfoFromScript.Contains("ADD2FLOATLIST"))
            {
                behaviour = Button_Behaviour.ADD2FLOATLIST;
            }
            else if (LineInfoFromScript.Contains("REMOVEFROMINTLIST1"))
            {
                behaviour = Button_Behaviour.REMOVEFROMINTLIST1;
            }
            else if (LineInfoFromScript.Contains("REMOVEFROMINTLIST2"))
            {
                behaviour = Button_Behaviour.REMOVEFROMINTLIST2;
            }
            else if (LineInfoFromScript.Contains("REMOVEFROMSTRINGLIST1"))
            {
                behaviour = Button_Behaviour.REMOVEFROMSTRINGLIST1;
            }
            else if (LineInfoFromScript.Contains("REMOVEFROMSTRINGLIST2"))
            {
                behaviour = Button_Behaviour.REMOVEFROMSTRINGLIST2;
            }
            else if (LineInfoFromScript.Contains("REMOVEFROMFLOATLIST"))
            {
                behaviour = Button_Behaviour.REMOVEFROMFLOATLIST;
            } //Adding and removing from lists

            //setting variables
            else if (LineInfoFromScript.Contains("SETINTVAR1"))
            {
                behaviour = Button_Behaviour.SETINTVAR1;
            }
            else if (LineInfoFromScript.Contains("SETINTVAR2"))
            {
                behaviour = Button_Behaviour.SETINTVAR2;
            }
            else if (LineInfoFromScript.Contains("SETFLOATVAR1"))
            {
                behaviour = Button_Behaviour.SETFLOATVAR1;
            }
            else if (LineInfoFromScript.Contains("SETFLOATVAR2"))
            {
                behaviour = Button_Behaviour.SETFLOATVAR2;
            }
            else if (LineInfoFromScript.Contains("SETSTRINGVAR1_FROMTEXTBOX"))
            {
                behaviour = Button_Behaviour.SETSTRINGVAR1_FROMTEXTBOX;
            }
            else if (LineInfoFromScript.Contains("SETSTRINGVAR2_FROMTEXTBOX"))
            {
                behaviour = Button_Behaviour.SETSTRINGVAR2_FROMTEXTBOX;
            }
            else if (LineInfoFromScript.Contains("SETSTRINGVAR3_FROMTEXTBOX"))
            {
                behaviour = Button_Behaviour.SETSTRINGVAR3_FROMTEXTBOX;
            }
            else if (LineInfoFromScript.Contains("SETSTRINGVAR4_FROMTEXTBOX"))
            {
                behaviour = Button_Behaviour.SETSTRINGVAR4_FROMTEXTBOX;
            }
            else if (LineInfoFromScript.Contains("SETSTRINGVAR1"))
            {
                behaviour = Button_Behaviour.SETSTRINGVAR1;
            }
            else if (LineInfoFromScript.Contains("SETSTRINGVAR2"))
            {
                behaviour = Button_Behaviour.SETSTRINGVAR2;
            }
            else if (LineInfoFromScript.Contains("SETSTRINGVAR3"))
            {
                behaviour = Button_Behaviour.SETSTRINGVAR3;
            }
            else if (LineInfoFromScript.Contains("SETSTRINGVAR4"))
            {
                behaviour = Button_Behaviour.SETSTRINGVAR4;
            }
            else if (LineInfoFromScript.Contains("SETBOOLVAR1"))
            {
                behaviour = Button_Behaviour.SETBOOLVAR1;
            }
            else if (LineInfoFromScript.Contains("SETBOOLVAR2"))
            {
                behaviour = Button_Behaviour.SETBOOLVAR2;
            } //setting variables

            else if (LineInfoFromScript == "GAME_LOAD")
            {
                behaviour = Button_Behaviour.GAME_LOAD;
            }
            else if (LineInfoFromScript == "GAME_TUTORIAL")
            {
                behaviour = Button_Behaviour.GAME_TUTORIAL;
            }
            else if (LineInfoFromScript == "GAME_SAVE")
            {
                behaviour = Button_Behaviour.GAME_SAVE;
            }
            else if (LineInfoFromScript == "GAME_EXIT")
            {
                behaviour = Button_Behaviour.GAME_EXIT;
            }
            else if (LineInfoFromScript.Contains("GOTO_MENU"))
            {
                behaviour = Button_Behaviour.GOTO_MENU;
            }
            else if (LineInfoFromScript.Contains("NEW_MENU"))
            {
                behaviour = Button_Behaviour.NEW_MENU;
            }
            else if (LineInfoFromScript.Contains("CLOSEMENU"))
            {
                behaviour = Button_Behaviour.CLOSEMENU;
            }
            else if (LineInfoFromScript.Contains("NONE"))
            {
                behaviour = Button_Behaviour.NONE;
            }
            else if (LineInfoFromScript.Contains("SAVE_SETTINGS"))
            {
                behaviour = Button_Behaviour.SAVE_SETTINGS;
            }
            else if (LineInfoFromScript.Contains("SET_GRAPHIC_NEWMENU"))
            {
                behaviour = Button_Behaviour.SET_GRAPHIC_NEWMENU;
            }
            else if (LineInfoFromScript.Contains("SET_TEXTBOX_NEWMENU"))
            {
                behaviour = Button_Behaviour.SET_TEXTBOX_NEWMENU;
            }
            else if (LineInfoFromScript.Contains("SET_GRAPHIC"))
            {
                behaviour = Button_Behaviour.SET_GRAPHIC;
            }
            else if (LineInfoFromScript.Contains("GRAPHIC_DIRECTORYUP"))
            {
                behaviour = Button_Behaviour.GRAPHIC_DIRECTORYUP;
            }
            else if (LineInfoFromScript.Contains("GRAPHIC_DIRECTORYDOWN"))
            {
                behaviour = Button_Behaviour.GRAPHIC_DIRECTORYDOWN;
            }
            else if (LineInfoFromScript.Contains("GRAPHIC_DIRECTORYSET"))
            {
                behaviour = Button_Behaviour.GRAPHIC_DIRECTORYSET;
            }
            else if (LineInfoFromScript.Contains("LAUNCH_BROWSER"))
            {
                behaviour = Button_Behaviour.LAUNCH_BROWSER;
            }
            else if (LineInfoFromScript.Contains("INCREMENT_TEXTBOXASINT"))
            {
                behaviour = Button_Behaviour.INCREMENT_TEXTBOXASINT;
            }
            else if (LineInfoFromScript.Contains("DECREMENT_TEXTBOXASINT"))
            {
                behaviour = Button_Behaviour.DECREMENT_TEXTBOXASINT;
            }
            else if (LineInfoFromScript.Contains("SET_TEXTBOX2MAXVAL"))
            {
                behaviour = Button_Behaviour.SET_TEXTBOX2MAXVAL;
            }
            else
            {
                // Unknown lines become NULL, which draw covers with an X mark and which fires
                // nothing useful.
                behaviour = Button_Behaviour.NULL;
            }
            return behaviour;
        }

        public String getCurrentMenuScript()
        {
            return this.currentMenuNumber;
        }

        /// <summary>
        /// Steps the set named by key one texture forward when direction is true, or back
        /// otherwise, wrapping at both ends. With 3 textures, forward from 2 goes to 0 and back
        /// from 0 goes to 2. It then shows the new texture in the set's graphics slot and returns
        /// its Name. An unknown key falls back to set 0, and when several sets share a key, the
        /// last one is used.
        /// </summary>
        public string cycleGraphics(bool direction, string key)
        {
            int indexFromName = 0;
            for (int i = 0; i < cycle_Graphics.Length; ++i)
            {
                if (cycle_Graphics[i].key == key)
                {
                    indexFromName = i;
                }
            }
            if (direction) //if direction is true remove graphic texture
            {
                if (cycle_Graphics[indexFromName].currentIndex < cycle_Graphics[indexFromName].number - 1)
                {
                    cycle_Graphics[indexFromName].currentIndex++;
                }
                else
                {
                    cycle_Graphics[indexFromName].currentIndex = 0;
                }
            }
            else //add graphic texture
            {
                if (cycle_Graphics[indexFromName].currentIndex > 0)
                {
                    cycle_Graphics[indexFromName].currentIndex--;
                }
                else
                {
                    cycle_Graphics[indexFromName].currentIndex = cycle_Graphics[indexFromName].number - 1;
                }
            }

            // The slot's UnlockLevel follows the texture, so a locked choice gets an X mark and
            // blocks CheckNullGraphic buttons.
            graphics[cycle_Graphics[indexFromName].Index].Image = cycle_Graphics[indexFromName].cycleGraphicsTextures[cycle_Graphics[indexFromName].currentIndex];
            graphics[cycle_Graphics[indexFromName].Index].UnlockLevel = cycle_Graphics[indexFromName].UnlockLevel[cycle_Graphics[indexFromName].currentIndex];
            return cycle_Graphics[indexFromName].cycleGraphicsTextures[cycle_Graphics[indexFromName].currentIndex].Name;
        }
        /// <summary>
        /// Picks, in the set named by key, the texture whose Name equals the value the selected
        /// button pairs with that key. It starts from the button's first stored value and takes the
        /// last value whose key index matches. The selected button needs at least one
        /// GRAPHIC_DIRECTORYSET value. With no selection or no matching Name, the current texture
        /// is kept, but the slot of the matched set, or set 0, is still refreshed.
        /// </summary>
        public String setGraphics(String key)
        {
            int indexFromName = 0;
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                for (int i = 0; i < cycle_Graphics.Length; ++i)
                {
                    if (cycle_Graphics[i].key == key)
                    {
                        indexFromName = i;
                    }
                }
                String FileName = this.buttons[currentButtonGroup][currentButton].cycleGraphicValue[0];
                for (int i = 0; i < this.buttons[currentButtonGroup][currentButton].cycleGraphicKey.Count; ++i)
                {
                    if (this.buttons[currentButtonGroup][currentButton].cycleGraphicKey[i] == key)
                    {
                        FileName = this.buttons[currentButtonGroup][currentButton].cycleGraphicValue[i];
                    }
                }

                for (int i = 0; i < cycle_Graphics[indexFromName].cycleGraphicsTextures.Length; ++i)
                {
                    String currFile = cycle_Graphics[indexFromName].cycleGraphicsTextures[i].Name;
                    if (currFile == FileName)
                    {
                        cycle_Graphics[indexFromName].currentIndex = i;
                        break;
                    }
                }
            }
            graphics[cycle_Graphics[indexFromName].Index].Image = cycle_Graphics[indexFromName].cycleGraphicsTextures[cycle_Graphics[indexFromName].currentIndex];
            graphics[cycle_Graphics[indexFromName].Index].UnlockLevel = cycle_Graphics[indexFromName].UnlockLevel[cycle_Graphics[indexFromName].currentIndex];
            return cycle_Graphics[indexFromName].cycleGraphicsTextures[cycle_Graphics[indexFromName].currentIndex].Name;
        }
        /// <summary>
        /// Same as the one-argument form but with the file name supplied. A value matching no
        /// texture Name keeps the current texture and still refreshes the slot.
        /// </summary>
        public String setGraphics(String key, String value)
        {
            int indexFromName = 0;
            for (int i = 0; i < cycle_Graphics.Length; ++i)
            {
                if (cycle_Graphics[i].key == key)
                {
                    indexFromName = i;
                }
            }
            String FileName = value;

            for (int i = 0; i < cycle_Graphics[indexFromName].cycleGraphicsTextures.Length; ++i)
            {
                String currFile = cycle_Graphics[indexFromName].cycleGraphicsTextures[i].Name;
                if (currFile == FileName)
                {
                    cycle_Graphics[indexFromName].currentIndex = i;
                    break;
                }
            }

            graphics[cycle_Graphics[indexFromName].Index].Image = cycle_Graphics[indexFromName].cycleGraphicsTextures[cycle_Graphics[indexFromName].currentIndex];
            graphics[cycle_Graphics[indexFromName].Index].UnlockLevel = cycle_Graphics[indexFromName].UnlockLevel[cycle_Graphics[indexFromName].currentIndex];
            return cycle_Graphics[indexFromName].cycleGraphicsTextures[cycle_Graphics[indexFromName].currentIndex].Name;
        }

        public static void StaticUpdate()
        {
        }

        /// <summary>
        /// Call once per frame. It takes fresh pad, keyboard and mouse snapshots, collects
        /// behaviours from the pad, keyboard and mouse handlers in that order, advances the hold
        /// counters and the selected button's rollover, then stores the snapshots as the old ones.
        /// The list starts with one NULL, and a handler that fires nothing contributes another
        /// NULL, so callers must look past NULL entries.
        /// </summary>
        public IList<Button_Behaviour> Update()
        {
            IList<Button_Behaviour> bhvr = new List<Button_Behaviour>();
            bhvr.Add(Button_Behaviour.NULL);

            // Only the first controller is read.
            currentGamePadState = GamePad.GetState(PlayerIndex.One);
            currentKeyState = Keyboard.GetState();

            currentMouseState = Mouse.GetState();

            IList<Button_Behaviour> padbehaviors = HandleGamePadInput();
            for (int i = 0; i < padbehaviors.Count; ++i)
            {
                bhvr.Add(padbehaviors[i]);
            }

            IList<Button_Behaviour> MouseBhavir = new List<Button_Behaviour>();
            IList<Button_Behaviour> KeyBhavir = new List<Button_Behaviour>();
            // Both the keyboard and mouse handlers run every frame, so one frame can return
            // behaviours from both.
            KeyBhavir = HandleKeyboardInput();
            MouseBhavir = HandleMouseInput();
            for (int i = 0; i < KeyBhavir.Count; ++i)
            {
                bhvr.Add(KeyBhavir[i]);
            }

            for (int i = 0; i < MouseBhavir.Count; ++i)
            {
                bhvr.Add(MouseBhavir[i]);
            }

            // Counted after the handlers, so the press frame ends with the count at 1 and the
            // repeat check sees the frames elapsed since the press.
            if (startCounter == true)
            {
                Counter++;
            }

            if (startCounterMouse == true)
            {
                CounterMouse++;
            }

            // The rollover moves the button's own stored Position, and currentButtonOriginalPos is
            // the anchor that navigation writes back when the selection changes.
            if( buttons != null && currentButtonGroup != -1 && currentButton != -1)
            {
                switch (buttons[currentButtonGroup][currentButton].RolloverAction)
                {
                    case ANIMATION2D.TRANSLATE_UP:
                        // Moves up by speed each frame until the test fails. The last step can
                        // pass the limit: distance 10 with speed 3 stops 12 pixels above the
                        // anchor.
                        if (this.buttons[currentButtonGroup][currentButton].Position.Y > this.currentButtonOriginalPos.Y - this.buttons[currentButtonGroup][currentButton].distance)
                        {
                            this.buttons[currentButtonGroup][currentButton].Position.Y -= this.buttons[currentButtonGroup][currentButton].speed;
                        }
                        break;
                    case ANIMATION2D.TRANSLATE_DOWN:
                        if (this.buttons[currentButtonGroup][currentButton].Position.Y < this.currentButtonOriginalPos.Y + this.buttons[currentButtonGroup][currentButton].distance)
                        {
                            this.buttons[currentButtonGroup][currentButton].Position.Y += this.buttons[currentButtonGroup][currentButton].speed;
                        }
                        break;
                    case ANIMATION2D.TRANSLATE_UPDOWN:
                        // Bounces between distance above and distance below the anchor. The
                        // direction flips on the frame the limit test fails, so the button holds
                        // still for one frame at each end.
                        if (direction == true)
                        {
                            if (this.buttons[currentButtonGroup][currentButton].Position.Y > this.currentButtonOriginalPos.Y - this.buttons[currentButtonGroup][currentButton].distance)
                            {
                                this.buttons[currentButtonGroup][currentButton].Position.Y -= this.buttons[currentButtonGroup][currentButton].speed;
                            }
                            else
                            {
                                direction = false;
                            }
                        }
                        else
                        {
                            if (this.buttons[currentButtonGroup][currentButton].Position.Y < this.currentButtonOriginalPos.Y + this.buttons[currentButtonGroup][currentButton].distance)
                            {
                                this.buttons[currentButtonGroup][currentButton].Position.Y += this.buttons[currentButtonGroup][currentButton].speed;
                            }
                            else
                            {
                                direction = true;
                            }
                        }
                        break;
                    case ANIMATION2D.TRANSLATE_LEFT:
                        // The left and right cases mirror up and down on X, with the same
                        // overshoot of less than one step.
                        if (this.buttons[currentButtonGroup][currentButton].Position.X > this.currentButtonOriginalPos.X - this.buttons[currentButtonGroup][currentButton].distance)
                        {
                            this.buttons[currentButtonGroup][currentButton].Position.X -= this.buttons[currentButtonGroup][currentButton].speed;
                        }
                        break;
                    case ANIMATION2D.TRANSLATE_RIGHT:
                        if (this.buttons[currentButtonGroup][currentButton].Position.X < this.currentButtonOriginalPos.X + this.buttons[currentButtonGroup][currentButton].distance)
                        {
                            this.buttons[currentButtonGroup][currentButton].Position.X += this.buttons[currentButtonGroup][currentButton].speed;
                        }
                        break;
                    case ANIMATION2D.TRANSLATE_LEFTRIGHT:
                        if (direction == true)
                        {
                            if (this.buttons[currentButtonGroup][currentButton].Position.X > this.currentButtonOriginalPos.X - this.buttons[currentButtonGroup][currentButton].distance)
                            {
                                this.buttons[currentButtonGroup][currentButton].Position.X -= this.buttons[currentButtonGroup][currentButton].speed;
                            }
                            else
                            {
                                direction = false;
                            }
                        }
                        else
                        {
                            if (this.buttons[currentButtonGroup][currentButton].Position.X < this.currentButtonOriginalPos.X + this.buttons[currentButtonGroup][currentButton].distance)
                            {
                                this.buttons[currentButtonGroup][currentButton].Position.X += this.buttons[currentButtonGroup][currentButton].speed;
                            }
                            else
                            {
                                direction = true;
                            }
                        }
                        break;
                    // Grows scale by speed until it reaches 1 + distance. With distance 0.2 and
                    // speed 0.05 it stops near 1.2, possibly one step higher because of float
                    // rounding.
                    case ANIMATION2D.SCALE_UP:
                        if (scale < 1f + buttons[currentButtonGroup][currentButton].distance)
                        {
                            scale += buttons[currentButtonGroup][currentButton].speed;
                        }
                        break;
                    case ANIMATION2D.SCALE_DOWN:
                        if (scale > 1f - buttons[currentButtonGroup][currentButton].distance)
                        {
                            scale -= buttons[currentButtonGroup][currentButton].speed;
                        }
                        break;
                    case ANIMATION2D.SCALE_UPDOWN:
                        // Swings scale between 1 + distance and 1 - distance, sharing direction
                        // with the translation bounces.
                        if (direction == true)
                        {
                            if (scale < 1f + buttons[currentButtonGroup][currentButton].distance)
                            {
                                scale += buttons[currentButtonGroup][currentButton].speed;
                            }
                            else
                            {
                                direction = false;
                            }
                        }
                        else
                        {
                            if (scale > 1f - buttons[currentButtonGroup][currentButton].distance)
                            {
                                scale -= buttons[currentButtonGroup][currentButton].speed;
                            }
                            else
                            {
                                direction = true;
                            }
                        }
                        break;
                }
            }

            // Saved only after every handler has compared current with old, so each handler sees
            // the same edges in the same frame.
            oldGamePadState = currentGamePadState;
            oldKeyState = currentKeyState;
            oldMouseState = currentMouseState;
            return bhvr;            
        }

        /// <summary>
        /// Checks a direct pad shortcut on any button, then A on the selected button (including
        /// held repeats), then D-pad navigation. The first two return at once. Navigation falls
        /// through to a single NULL. Shortcuts only work while something is selected, because the
        /// position restore below indexes with the current selection.
        /// </summary>
        public IList<Button_Behaviour> HandleGamePadInput()
        {
            for (int group = 0; group < NumButtonGroups; ++group)
            {
                if (NumberButtons[group] > 0)
                {
                    for (int i = 0; i < buttons[group].Length; ++i)
                    {
                        Buttons b = buttons[group][i].button;
                        // BigButton marks a button with no shortcut.
                        if (b != Buttons.BigButton
                            && currentButtonGroup != -1 && currentButton != -1)
                        {
                            bool pressed = currentGamePadState.IsButtonDown(b);
                            // A fresh press needs the button down now and up in the previous
                            // snapshot.
                            bool oldpressed = oldGamePadState.IsButtonUp(b);
                            //if w is down and oldState is up
                            if (pressed == true)
                            {
                                if (oldpressed == true)
                                {
                                    IList<Button_Behaviour> returnValue = new List<Button_Behaviour>();
                                    // When any graphic is locked, the press is swallowed with an
                                    // empty list before the selection moves.
                                    if (buttons[group][i].CheckNullGraphic)
                                    {
                                        for (int j = 0; j < graphics.Length; ++j)
                                        {
                                            if (graphics[j].UnlockLevel > Graphics_Settings.GameUnlockLevel)
                                            {
                                                return returnValue;
                                            }
                                        }
                                    }
                                    // The old button is put back at its anchor before the
                                    // shortcut's button becomes current.
                                    buttons[currentButtonGroup][currentButton].Position = currentButtonOriginalPos;
                                    currentButtonGroup = group;
                                    currentButton = i;
                                    currentButtonOriginalPos = buttons[group][i].Position;
                                    scale = 1f;                                 

                                    // A shortcut returns all behaviours, DOUBLECLICK ones
                                    // included, and leaves LastPressedButton unchanged.
                                    for (int j = 0; j < buttons[group][i].behaviour.Length; ++j)
                                    {                                       
                                        returnValue.Add(buttons[group][i].behaviour[j]);
                                    }
                                    return returnValue;
                                }
                            }
                        }
                    }
                }
            }

            if (currentButtonGroup != -1 && currentButton != -1)
            {
                if (currentGamePadState.IsButtonDown(Buttons.A)
                    && oldGamePadState.IsButtonUp(Buttons.A))
                {
                    // Starts the hold timer that Update advances. While A stays down, the branch
                    // below repeats the button.
                    startCounter = true;
                    IList<Button_Behaviour> returnBehaviour = new List<Button_Behaviour>();
                    if (buttons[currentButtonGroup][currentButton].CheckNullGraphic)
                    {
                        for (int j = 0; j < graphics.Length; ++j)
                        {
                            if (graphics[j].UnlockLevel > Graphics_Settings.GameUnlockLevel)
                            {
                                return returnBehaviour;
                            }
                        }
                    }
                    // The first press of a button index returns only the behaviours without the
                    // DOUBLECLICK flag and records the index. Pressing the same index again
                    // returns all of them, and so does each later press until another index is
                    // pressed. With behaviours SET_LEVEL and DOUBLECLICK GAME_START, the first
                    // press gives SET_LEVEL and the second gives both.
                    if (LastPressedButton != currentButton)
                    {
                        LastPressedButton = currentButton;
                        for (int j = 0; j < buttons[currentButtonGroup][currentButton].behaviour.Length; ++j)
                        {
                            if (!buttons[currentButtonGroup][currentButton].singleDounbleClickFlag[j])
                            {
                                returnBehaviour.Add(buttons[currentButtonGroup][currentButton].behaviour[j]);
                            }
                        }
                        return returnBehaviour;
                    }
                    else
                    {
                        for (int j = 0; j < buttons[currentButtonGroup][currentButton].behaviour.Length; ++j)
                        {
                            returnBehaviour.Add(buttons[currentButtonGroup][currentButton].behaviour[j]);
                        }
                        return returnBehaviour;
                    }
                }
                else if (startCounter == true)
                {
                    // Releasing A stops the hold and clears both counters for the next press.
                    if (currentGamePadState.IsButtonUp(Buttons.A))
                    {
                        startCounter = false;
                        Counter = 0;
                        CounterRestValue = 0;
                    }
                    else
                    {
                        // Held repeats return the raw behaviour array, DOUBLECLICK ones included,
                        // spaced as described at CounterRestValue.
                        if (Counter > 50)
                        {                                
                            Counter = CounterRestValue;
                            CounterRestValue += 5;
                            if (buttons[currentButtonGroup][currentButton].CheckNullGraphic)
                            {
                                for (int j = 0; j < graphics.Length; ++j)
                                {
                                    if (graphics[j].UnlockLevel > Graphics_Settings.GameUnlockLevel)
                                    {
                                        return new List<Button_Behaviour>();
                                    }
                                }
                            }
                            return buttons[currentButtonGroup][currentButton].behaviour;                                                           
                        }
                    }
                }
            }

            // With nothing selected, the first D-pad press picks group 0, button 0 without the
            // change sound, so group 0 must contain a button. Otherwise Up moves to the previous
            // group, wrapping from the first to the last, and lands on that group's button 0.
            if (currentGamePadState.IsButtonDown(Buttons.DPadUp) && oldGamePadState.IsButtonUp(Buttons.DPadUp))
            {                
                if (currentButtonGroup == -1 || currentButton == -1)
                {
                    currentButtonGroup = 0;
                    currentButton = 0;
                    currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                    scale = 1f;
                }
                else
                {
                    this.buttons[currentButtonGroup][currentButton].Position = currentButtonOriginalPos;
                    if (currentButtonGroup > 0)
                    {
                        currentButtonGroup--;
                    }
                    else
                    {
                        currentButtonGroup = NumButtonGroups - 1;
                    }
                    currentButton = 0;
                    Sound_Handler.Play(ButtonChangeMusicName, SoundEmitterType.Player, 1, Vector3.Zero);
                }

                // Skips forward past disabled or hidden buttons, across groups if needed, and
                // clears the selection when none qualify. The anchor and scale are then reset for
                // whichever button it chose.
                setFirstEnabledButtonAsCurrent();
                deselectMouse = false;
                if (currentButtonGroup != -1 && currentButton != -1) currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                scale = 1f;
            }

            else if (currentGamePadState.IsButtonDown(Buttons.DPadDown) && oldGamePadState.IsButtonUp(Buttons.DPadDown))
            {
                
                if (currentButtonGroup == -1 || currentButton == -1)
                {
                    currentButtonGroup = 0;
                    currentButton = 0;
                    currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                    scale = 1f;
                }
                else
                {
                    this.buttons[currentButtonGroup][currentButton].Position = currentButtonOriginalPos;
                    if (currentButtonGroup < NumButtonGroups - 1)
                    {
                        currentButtonGroup++;
                    }
                    else
                    {
                        currentButtonGroup = 0;
                    }

                    currentButton = 0;
                    Sound_Handler.Play(ButtonChangeMusicName, SoundEmitterType.Player, 1, Vector3.Zero);
                }
                setFirstEnabledButtonAsCurrent();
                deselectMouse = false;
                if (currentButtonGroup != -1 && currentButton != -1) currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                scale = 1f;
            }

            else if (currentGamePadState.IsButtonDown(Buttons.DPadRight) && oldGamePadState.IsButtonUp(Buttons.DPadRight))
            {
                
                if (currentButtonGroup == -1 || currentButton == -1)
                {
                    currentButtonGroup = 0;
                    currentButton = 0;
                    currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                    scale = 1f;
                }
                else
                {
                    this.buttons[currentButtonGroup][currentButton].Position = currentButtonOriginalPos;
                    if (currentButton > 0)
                    {
                        currentButton--;
                    }
                    else
                    {
                        currentButton = this.NumberButtons[currentButtonGroup] - 1;
                    }
                    Sound_Handler.Play(ButtonChangeMusicName, SoundEmitterType.Player, 1, Vector3.Zero);
                }
                setFirstEnabledButtonAsCurrent();
                deselectMouse = false;
                if (currentButtonGroup != -1 && currentButton != -1) currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                scale = 1f;
            }

            else if (currentGamePadState.IsButtonDown(Buttons.DPadLeft) && oldGamePadState.IsButtonUp(Buttons.DPadLeft))
            {
                
                if (currentButtonGroup == -1 || currentButton == -1)
                {
                    currentButtonGroup = 0;
                    currentButton = 0;
                    currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                    scale = 1f;
                }
                else
                {
                    this.buttons[currentButtonGroup][currentButton].Position = currentButtonOriginalPos;
                    if (currentButton < this.NumberButtons[currentButtonGroup] - 1)
                    {
                        currentButton++;
                    }
                    else
                    {
                        currentButton = 0;
                    }
                    Sound_Handler.Play(ButtonChangeMusicName, SoundEmitterType.Player, 1, Vector3.Zero);
                }
                setFirstEnabledButtonAsCurrent();
                deselectMouse = false;
                if (currentButtonGroup != -1 && currentButton != -1) currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                scale = 1f;
            }

            // Nothing fired, so a single NULL is returned.
            Button_Behaviour[] bhvrNULL = new Button_Behaviour[1];
            bhvrNULL[0] = Button_Behaviour.NULL;
            return bhvrNULL;
        }

        /// <summary>
        /// Needs a selection; returns the URL stored by LAUNCH_BROWSER, or null if the button has
        /// none.
        /// </summary>
        public string getButtonBrowserURL()
        {
            return buttons[currentButtonGroup][currentButton].browserURL;
        }

        /// <summary>
        /// Transforms the four corners of a width by height box at the origin and returns their
        /// axis-aligned bounds, so scaling, rotation or a flip still give a positive size. A 200 by
        /// 100 box under a 0.5 scale gives 100 by 50. Callers then overwrite X and Y with their own
        /// transformed corner.
        /// </summary>
        public static Rectangle TransformRectangle(Matrix transform, int width, int height)
        {
            Vector2 leftTopTrans = new Vector2(0, 0);
            Vector2 rightTopTrans = new Vector2(width, 0);
            Vector2 lefBottomTrans = new Vector2(0, height);
            Vector2 rightBottomTrans = new Vector2(width, height);

            Vector2.Transform(ref leftTopTrans, ref transform, out leftTopTrans);
            Vector2.Transform(ref rightTopTrans, ref transform, out rightTopTrans);
            Vector2.Transform(ref lefBottomTrans, ref transform, out lefBottomTrans);
            Vector2.Transform(ref rightBottomTrans, ref transform, out rightBottomTrans);

            Vector2 min = Vector2.Min(Vector2.Min(leftTopTrans, rightTopTrans), Vector2.Min(lefBottomTrans, rightBottomTrans));
            Vector2 max = Vector2.Max(Vector2.Max(leftTopTrans, rightTopTrans), Vector2.Max(lefBottomTrans, rightBottomTrans));
            return new Rectangle((int)min.X, (int)min.Y, (int)(max.X - min.X), (int)(max.Y - min.Y));
        }

        /// <summary>
        /// Hit-tests every button and treats Position as its centre. Hovering an enabled button
        /// selects it with the change sound. A fresh click on the selected button fires it under
        /// the same lock and double-click rules as the pad, and holding the button repeats it.
        /// Leaving every button clears a selection the mouse made.
        /// </summary>
        public IList<Button_Behaviour> HandleMouseInput()
        {            
            bool cursorOverButton = false;
            bool mouseOverAnyButton = false;
            for (int groups = 0; groups < this.NumButtonGroups; ++groups)
            {
                for (int i = 0; i < this.NumberButtons[groups]; ++i)
                {
                    int buttonPosX = (int)(this.buttons[groups][i].Position.X + backgroundPos.X);
                    int buttonPosY = (int)(this.buttons[groups][i].Position.Y + backgroundPos.Y);

                    int buttonWidth = this.buttons[groups][i].Image.Width;
                    int buttonHeight = this.buttons[groups][i].Image.Height;

                    // A 100 by 40 image at (300, 200) with no background offset covers 250 to 350
                    // by 180 to 220 before the transform.
                    int buttonOriginX = buttonPosX - buttonWidth / 2;
                    int buttonOriginY = buttonPosY - buttonHeight / 2;

                    // The size comes from the transformed box, and the corner comes from the
                    // transformed origin below.
                    Rectangle buttonRectangle = TransformRectangle(GlobalTransMatrix, buttonWidth, buttonHeight);
                    Vector2 buttonPos2Transform = new Vector2(buttonOriginX, buttonOriginY);
                    Vector2.Transform(ref buttonPos2Transform, ref GlobalTransMatrix, out buttonPos2Transform);
                    buttonRectangle.X = (int)buttonPos2Transform.X;
                    buttonRectangle.Y = (int)buttonPos2Transform.Y;

                    if (buttonRectangle.Contains(currentMouseState.X, currentMouseState.Y) == true)
                    {
                        cursorOverButton = true;
                        mouseOverAnyButton = true;
                        // A disabled button under the cursor still counts as hovered, but it is
                        // not selected.
                        if (buttons[groups][i].enabled == true)
                        {
                            if (currentButton != i || currentButtonGroup != groups)
                            {
                                deselectMouse = true;
                                if (currentButtonGroup != -1 && currentButton != -1)
                                {
                                    this.buttons[currentButtonGroup][currentButton].Position = currentButtonOriginalPos;
                                }
                                currentButtonGroup = groups;
                                currentButton = i;
                                Sound_Handler.Play(ButtonChangeMusicName, SoundEmitterType.Player, 1, Vector3.Zero);
                                currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                                scale = 1f;
                            }
                        }
                        // break leaves only this group's loop, so later groups are still tested,
                        // and a hit there takes over.
                        break;
                    }
                }
            }

            // Only a selection the mouse made is cleared, because navigation resets deselectMouse.
            if (deselectMouse == true && mouseOverAnyButton == false)
            {
                currentButtonGroup = -1;
                currentButton = -1;
                deselectMouse = false;
            }

            if (currentButtonGroup != -1 && currentButton != -1)
            {
                if (NumberButtons[currentButtonGroup] > 0)
                {
                    if (cursorOverButton == true)
                    {
                        if (currentMouseState.LeftButton == ButtonState.Pressed
                            && oldMouseState.LeftButton == ButtonState.Released)
                        {
                            // Starts the hold that Update advances while the left button stays
                            // down.
                            startCounterMouse = true;
                            // The counter is shared by every menu: a hold left counting by the
                            // last menu must not repeat this press.
                            CounterMouse = 0;
                            IList<Button_Behaviour> returnBehaviour = new List<Button_Behaviour>();
                            if (buttons[currentButtonGroup][currentButton].CheckNullGraphic)
                            {
                                for (int j = 0; j < graphics.Length; ++j)
                                {
                                    if (graphics[j].UnlockLevel > Graphics_Settings.GameUnlockLevel)
                                    {
                                        return new List<Button_Behaviour>();
                                    }
                                }
                            }
                            // Same double-click rule as HandleGamePadInput, sharing
                            // LastPressedButton with the pad and the keyboard.
                            if (LastPressedButton != currentButton)
                            {
                                LastPressedButton = currentButton;                                    
                                for (int j = 0; j < buttons[currentButtonGroup][currentButton].behaviour.Length; ++j)
                                {
                                    if (!buttons[currentButtonGroup][currentButton].singleDounbleClickFlag[j])
                                    {
                                        returnBehaviour.Add(buttons[currentButtonGroup][currentButton].behaviour[j]);
                                    }
                                }
                                return returnBehaviour;
                            }
                            else
                            {
                                for (int j = 0; j < buttons[currentButtonGroup][currentButton].behaviour.Length; ++j)
                                {
                                    returnBehaviour.Add(buttons[currentButtonGroup][currentButton].behaviour[j]);
                                }
                                return returnBehaviour;
                            }
                        }
                        else if (startCounterMouse == true)
                        {
                            // Releasing the left button ends the hold and resets both mouse
                            // counters.
                            if (currentMouseState.LeftButton == ButtonState.Released)
                            {
                                startCounterMouse = false;
                                CounterMouse = 0;
                                CounterRestValueMouse = 0;
                            }
                            else
                            {
                                // Held repeats return the raw behaviour array, with gaps of 21,
                                // 21, 19, 17 frames and so on, settling at 7 frames once the reset
                                // value stops at 14.
                                if (CounterMouse > 20)
                                {
                                    CounterMouse = CounterRestValueMouse;
                                    if (CounterRestValueMouse < 14)
                                    {
                                        CounterRestValueMouse += 2;
                                    }
                                    if (buttons[currentButtonGroup][currentButton].CheckNullGraphic)
                                    {
                                        for (int j = 0; j < graphics.Length; ++j)
                                        {
                                            if (graphics[j].UnlockLevel > Graphics_Settings.GameUnlockLevel)
                                            {
                                                return new List<Button_Behaviour>();
                                            }
                                        }
                                    }
                                    return buttons[currentButtonGroup][currentButton].behaviour;
                                }

                            }
                        }
                    }
                }
            }


            Button_Behaviour[] bhvrNULL = new Button_Behaviour[1];
            bhvrNULL[0] = Button_Behaviour.NULL;
            return bhvrNULL;
        }

        /// <summary>
        /// True when the mouse lies within the background image's transformed bounds; false when
        /// the menu has no background image.
        /// </summary>
        public bool IsMouseOnMenu()
        {
            // Uses the image's own size, and backgroundPos as its top-left corner rather than as a
            // centre.
            if (BackgroundImage == null)
                return false;
            int bgPosX = (int)backgroundPos.X;
            int bgPosY = (int)backgroundPos.Y;

            int bgWidth = BackgroundImage.Width;
            int bgHeight = BackgroundImage.Height;

            Rectangle backgroundRectangle = TransformRectangle(GlobalTransMatrix, bgWidth, bgHeight);
            Vector2 bgTranslation = new Vector2(bgPosX, bgPosY);
            Vector2.Transform(ref bgTranslation, ref GlobalTransMatrix, out bgTranslation);
            backgroundRectangle.X = (int)bgTranslation.X;
            backgroundRectangle.Y = (int)bgTranslation.Y;

            if (backgroundRectangle.Contains(new Point(currentMouseState.X, currentMouseState.Y)))
                return true;
            return false;
        }

        /// <summary>
        /// Enter fires the selected button under the same lock and double-click rules as pad A.
        /// Each arrow key is tested with its own if, so several arrows pressed in one frame all
        /// apply, in the order Up, Down, Left, Right. With nothing selected, a fresh Enter press
        /// only clears the shared hold counters.
        /// </summary>
        public IList<Button_Behaviour> HandleKeyboardInput()
        {            
            if (currentKeyState.IsKeyDown(Keys.Enter)
                && oldKeyState.IsKeyUp(Keys.Enter))
            {
                if (currentButtonGroup != -1 && currentButton != -1)
                {
                    // Shares startCounter and Counter with the pad, so the pad handler's release
                    // check also acts on an Enter hold.
                    startCounter = true;
                    IList<Button_Behaviour> returnBehaviour = new List<Button_Behaviour>();
                    if (buttons[currentButtonGroup][currentButton].CheckNullGraphic)
                    {
                        for (int j = 0; j < graphics.Length; ++j)
                        {
                            if (graphics[j].UnlockLevel > Graphics_Settings.GameUnlockLevel)
                            {
                                return returnBehaviour;
                            }
                        }
                    }
                    if (LastPressedButton != currentButton)
                    {
                        LastPressedButton = currentButton;                        
                        for (int j = 0; j < buttons[currentButtonGroup][currentButton].behaviour.Length; ++j)
                        {
                            if (!buttons[currentButtonGroup][currentButton].singleDounbleClickFlag[j])
                            {
                                returnBehaviour.Add(buttons[currentButtonGroup][currentButton].behaviour[j]);
                            }
                        }
                        return returnBehaviour;
                    }
                    else
                    {
                        for (int j = 0; j < buttons[currentButtonGroup][currentButton].behaviour.Length; ++j)
                        {
                            returnBehaviour.Add(buttons[currentButtonGroup][currentButton].behaviour[j]);
                        }
                        return returnBehaviour;
                    }   
                }
                else if (startCounter == true)
                {
                    if (oldKeyState.IsKeyUp(Keys.Enter))
                    {
                        startCounter = false;
                        Counter = 0;
                        CounterRestValue = 0;
                    }
                    else
                    {
                        if (buttons[currentButtonGroup][currentButton].CheckNullGraphic)
                        {
                            for (int j = 0; j < graphics.Length; ++j)
                            {
                                if (graphics[j].UnlockLevel > Graphics_Settings.GameUnlockLevel)
                                {
                                    return new List<Button_Behaviour>();
                                }
                            }
                        }
                        if (Counter > 50)
                        {
                            Counter = CounterRestValue;
                            CounterRestValue += 5;
                            return buttons[currentButtonGroup][currentButton].behaviour;
                        }
                    }
                }
            }

            if (currentKeyState.IsKeyDown(Keys.Up)
                && oldKeyState.IsKeyUp(Keys.Up))
            {                
                // From no selection, any arrow picks group 0, button 0 without the sound. Up and
                // Down change group and land on button 0.
                if (currentButtonGroup == -1 || currentButton == -1)
                {
                    currentButtonGroup = 0;
                    currentButton = 0;
                }
                else
                {
                    if (currentButtonGroup > 0)
                    {
                        currentButtonGroup--;
                    }
                    else
                    {
                        currentButtonGroup = NumButtonGroups - 1;
                    }
                    currentButton = 0;
                    Sound_Handler.Play(ButtonChangeMusicName, SoundEmitterType.Player, 1, Vector3.Zero);
                }
                setFirstEnabledButtonAsCurrent();
                deselectMouse = false;
                if (currentButtonGroup != -1 && currentButton != -1) currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                scale = 1f;
            }

            if (currentKeyState.IsKeyDown(Keys.Down)
                && oldKeyState.IsKeyUp(Keys.Down))
            {                
                if (currentButtonGroup == -1 || currentButton == -1)
                {
                    currentButtonGroup = 0;
                    currentButton = 0;
                }
                else
                {
                    if (currentButtonGroup < NumButtonGroups - 1)
                    {
                        currentButtonGroup++;
                    }
                    else
                    {
                        currentButtonGroup = 0;
                    }
                    currentButton = 0;
                    Sound_Handler.Play(ButtonChangeMusicName, SoundEmitterType.Player, 1, Vector3.Zero);
                }
                setFirstEnabledButtonAsCurrent();
                deselectMouse = false;
                if (currentButtonGroup != -1 && currentButton != -1) currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                scale = 1f;
            }

            // Left steps to the lower button index and Right to the higher, each wrapping within
            // the group. Both restore the old button to its anchor first.
            if (currentKeyState.IsKeyDown(Keys.Left)
                && oldKeyState.IsKeyUp(Keys.Left))
            {                
                if (currentButtonGroup == -1 || currentButton == -1)
                {
                    currentButtonGroup = 0;
                    currentButton = 0;
                }
                else
                {
                    this.buttons[currentButtonGroup][currentButton].Position = currentButtonOriginalPos;
                    if (currentButton > 0)
                    {
                        currentButton--;
                    }
                    else
                    {
                        currentButton = this.NumberButtons[currentButtonGroup] - 1;
                    }
                    Sound_Handler.Play(ButtonChangeMusicName, SoundEmitterType.Player, 1, Vector3.Zero);
                }
                setFirstEnabledButtonAsCurrent();
                deselectMouse = false;
                if (currentButtonGroup != -1 && currentButton != -1) currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                scale = 1f;
            }

            if (currentKeyState.IsKeyDown(Keys.Right)
                && oldKeyState.IsKeyUp(Keys.Right))
            {                                   
                if (currentButtonGroup == -1 || currentButton == -1)
                {
                    currentButtonGroup = 0;
                    currentButton = 0;
                }
                else
                {
                    this.buttons[currentButtonGroup][currentButton].Position = currentButtonOriginalPos;
                    if (currentButton < this.NumberButtons[currentButtonGroup] - 1)
                    {
                        currentButton++;
                    }
                    else
                    {
                        currentButton = 0;
                    }
                    Sound_Handler.Play(ButtonChangeMusicName, SoundEmitterType.Player, 1, Vector3.Zero);
                }
                setFirstEnabledButtonAsCurrent();
                deselectMouse = false;
                if (currentButtonGroup != -1 && currentButton != -1) currentButtonOriginalPos = buttons[currentButtonGroup][currentButton].Position;
                scale = 1f;
            }

            Button_Behaviour[] bhvrNULL = new Button_Behaviour[1];
            bhvrNULL[0] = Button_Behaviour.NULL;
            return bhvrNULL;
        }
        /// <summary>
        /// Walks forward from the current button, through later groups and back round to group 0,
        /// until it finds one that is both enabled and visible. If the walk returns to its start,
        /// no button qualifies and the selection is cleared to -1. It needs a valid selection on
        /// entry. With groups of 2 and 3 and only (1,2) enabled, a start at (0,1) visits (1,0),
        /// (1,1) and (1,2), then stops.
        /// </summary>
        private void setFirstEnabledButtonAsCurrent()
        {
            int oldGroup = currentButtonGroup;
            int oldButton = currentButton;
            while (!this.buttons[currentButtonGroup][currentButton].enabled || !this.buttons[currentButtonGroup][currentButton].visible)
            {
                if (currentButton < this.NumberButtons[currentButtonGroup] - 1)
                {
                    currentButton++;
                }
                else
                {
                    //move one group
                    if (currentButtonGroup < this.NumButtonGroups - 1)
                    {
                        currentButtonGroup++;
                    }
                    else
                    {
                        currentButtonGroup = 0;
                    }
                    currentButton = 0;
                }
                // Tested after each step, so the start counts as revisited only after a full lap.
                if (oldGroup == currentButtonGroup && oldButton == currentButton)
                {
                    //no buttons enabled
                    currentButton = -1;
                    currentButtonGroup = -1;
                    return;
                }
            }
            return;
        }
        /// <summary>
        /// Does nothing when no button is selected.
        /// </summary>
        public void ToggleZmarkCurrentButton(bool value)
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                this.buttons[currentButtonGroup][currentButton].zMarkFlag = value;
            }
        }

        /// <summary>
        /// Sets the Z mark on the given button with no selection check; draw shows it whatever the
        /// button's state.
        /// </summary>
        public void ToggleZmarkCurrentButton(int ButtonGroupIndex,int ButtonIndex, bool value)
        {
                this.buttons[ButtonGroupIndex][ButtonIndex].zMarkFlag = value;
        }

        /// <summary>
        /// Setting the Y mark on a button takes it off every other button.
        /// </summary>
        public void ToggleYmarkButton(int ButtonGroupIndex, int ButtonIndex, bool value)
        {
            // Every button is cleared first, so passing false removes the Y mark everywhere, not
            // only from this button.
            for (int i = 0; i < this.buttons.Length; i++)
            {
                for (int j = 0; j < this.buttons[i].Length; j++)
                {
                    this.buttons[i][j].yMarkFlag = false;
                }
            }
            this.buttons[ButtonGroupIndex][ButtonIndex].yMarkFlag = value;
            yMarkShown = value;
        }

        public bool isYMarkShown()
        {
            return yMarkShown;
        }

        public int getCurrentButtonIndex()
        {
            return this.currentButton;
        }

        public int getCurrentButtonGroupIndex()
        {
            return this.currentButtonGroup;
        }

        public void setVPplayerHue(float hue)
        {
        }
        /// <summary>
        /// This and the accessors that follow read a parameter of the selected button and return
        /// null, -1 or false when nothing is selected. For the numeric ones, -1 can also be a real
        /// stored value.
        /// </summary>
        public String getPlayerName()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].playerName;
            }
            return null;
        }

        public String getMenuNumber()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].MenuID;
            }
            return null;
        }

        public int getLevelID()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].LevelID;
            }
            return -1;
        }
        public String getAdd2StringList1Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].ADD2StringList1Value;
            }
            return null;
        }
        public String getAdd2StringList2Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].ADD2StringList2Value;
            }
            return null;
        }
        public int getAdd2IntList1Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].ADD2IntList1Value;
            }
            return -1;
        }
        public int getAdd2IntList2Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].ADD2IntList2Value;
            }
            return -1;
        }
        public float getAdd2FloatListValue()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].ADD2FloatListValue;
            }
            return -1;
        }
        public int getSetIntVar1Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SETIntVar1;
            }
            return -1;
        }
        public int getSetIntVar2Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SETIntVar2;
            }
            return -1;
        }
        public float getSetFloatVar1Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SETFloatVar1;
            }
            return -1;
        }
        public float getSetFloatVar2Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SETFloatVar2;
            }
            return -1;
        }
        public bool getSetBoolVar1Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SETBoolVar1;
            }
            return false;
        }
        public bool getSetBoolVar2Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SETBoolVar2;
            }
            return false;
        }
        public String getSetStringVar1Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SETStringVar1;
            }
            return null;
        }
        public String getSetStringVar2Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SETStringVar2;
            }
            return null;
        }
        public String getSetStringVar3Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SETStringVar3;
            }
            return null;
        }
        public String getSetStringVar4Value()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SETStringVar4;
            }
            return null;
        }

        public int getSliderID()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].SliderID;
            }
            return -1;
        }
        /// <summary>
        /// Index addresses sliders directly and is not tied to the selected button. The selection
        /// only decides between the identifier and null.
        /// </summary>
        public String getSliderIDString(int Index)
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return sliders[Index].Identifier;
            }
            return null;
        }

        /// <summary>
        /// Value of the first slider whose identifier matches, or -1 when none does. A slider whose
        /// value is -1 looks the same.
        /// </summary>
        public float getSliderIDValue(String SliderID)
        {
            for (int i = 0; i < NumberSliders; ++i)
            {
                if (sliders[i].Identifier == SliderID)
                {
                    return sliders[i].value;
                }
            }
            return -1f;
        }

        /// <summary>
        /// Sets the first matching slider and ignores unknown IDs, without clamping to Min or Max.
        /// </summary>
        public void setSliderIDValue(String SliderID, float value)
        {
            for (int i = 0; i < NumberSliders; ++i)
            {
                if (sliders[i].Identifier == SliderID)
                {
                    sliders[i].value = value;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the selected button's own list, so changes made through it alter the button.
        /// </summary>
        public IList<string> getLastCycleGraphicIndex()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].cycleGraphicKey;
            }
            return null;
        }

        /// <summary>
        /// Adds one step unless that would reach or pass Max, in which case it snaps to Max. With
        /// Max 10 and step 3, value 8 goes to 10 and value 6 goes to 9.
        /// </summary>
        public float incrementSlider(int Index)
        {
            if (Index >= 0 && Index < NumberSliders)
            {
                if (sliders[Index].value < sliders[Index].Max - sliders[Index].step)
                {
                    sliders[Index].value += sliders[Index].step;
                }
                else
                {
                    sliders[Index].value = sliders[Index].Max;
                }
            }
            return sliders[Index].value;
        }

        /// <summary>
        /// Subtracts one step unless that would reach or pass Min, in which case it snaps to Min.
        /// With Min 0 and step 3, value 2 goes to 0 and value 5 goes to 2.
        /// </summary>
        public float decrementSlider(int Index)
        {
            if (Index >= 0 && Index < NumberSliders)
            {
                if (sliders[Index].value > sliders[Index].Min + sliders[Index].step)
                {
                    sliders[Index].value -= sliders[Index].step;
                }
                else
                {
                    sliders[Index].value = sliders[Index].Min;
                }
            }
            return sliders[Index].value;
        }
        /// <summary>
        /// Needs a selection whose SliderID is a valid index into sliders.
        /// </summary>
        public float getSliderValue()
        {
            int index = this.buttons[currentButtonGroup][currentButton].SliderID;
            return sliders[index].value;
        }
        public String getParameterName()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                return this.buttons[currentButtonGroup][currentButton].parametreName;
            }
            return null;
        }
        /// <summary>
        /// Checks the button index against the group's count, but uses the group index as given.
        /// Unlike the input handlers, it leaves scale and the old button's position unchanged.
        /// </summary>
        public void setCurrentButton(int ButtonGroupIndex, int Index)
        {
            if (Index >= 0 && Index < this.NumberButtons[ButtonGroupIndex])
            {
                currentButtonGroup = ButtonGroupIndex;
                currentButton = Index;
                currentButtonOriginalPos = buttons[ButtonGroupIndex][currentButton].Position;
            }
        }
        /// <summary>
        /// Replaces the slot's texture and unlocks it without changing readLineInfo, so SaveScript
        /// still writes the name the slot was loaded with.
        /// </summary>
        public void setGraphicImage(int Index, String TextureName)
        {
            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
            this.graphics[Index].Image = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + TextureName + ".xnb");
            graphics[Index].UnlockLevel = 0;
        }

        /// <summary>
        /// Uses the index and name the selected button stored for SET_GRAPHIC or
        /// SET_GRAPHIC_NEWMENU; does nothing with no selection.
        /// </summary>
        public void setGraphicImage()
        {
            if (currentButtonGroup != -1 && currentButton != -1)
            {
                int Index = buttons[currentButtonGroup][currentButton].setGraphicIndex;
                String TextureName = buttons[currentButtonGroup][currentButton].setGraphicName;
                String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
                this.graphics[Index].Image = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + TextureName + ".xnb");
                graphics[Index].UnlockLevel = 0;
            }
        }

        /// <summary>
        /// Draws in three batches: the background, then sliders, graphics, text boxes and buttons
        /// under the global transform, then the cursor under the identity matrix. With deferred
        /// sorting, later draws land on top, so a button's highlight and tooltip go under its image
        /// and its marks go over it.
        /// </summary>
        public void draw(Boolean drawCursor)
        {
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, GlobalTransMatrix);

            //draw background images
            if (this.BackgroundImage != null)
            {
                Rectangle dest;
                if (BK_Options == Background_Options.FIT_TO_SCREEN)
                {
                    // In FIT_TO_SCREEN mode backgroundPos is zero from the constructor, so this
                    // fills a fixed 1280 by 720 rectangle before the transform.
                    dest = new Rectangle((int)backgroundPos.X, (int)backgroundPos.Y, 1280, 720);
                }
                else
                {
                    dest = new Rectangle((int)backgroundPos.X, (int)backgroundPos.Y, BackgroundImage.Width, BackgroundImage.Height);
                }
                SB.Draw(BackgroundImage, dest, Microsoft.Xna.Framework.Color.White);
            }
            SB.End();
            
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, GlobalTransMatrix);

            //sliders
            for (int i = 0; i < NumberSliders; ++i)
            {
                SB.Draw(sliders[i].BGTex, sliders[i].position, Microsoft.Xna.Framework.Color.White);
                // relativeValue is (value − Max) / (Min − Max), which is 1 at Min and 0 at Max, so
                // translationX runs from 0 to the background width. Min 0, Max 100 and value 25
                // put the pointer's centre a quarter of the way along. If Min equals Max, the
                // float division gives a non-finite result.
                float denominator = sliders[i].Min - sliders[i].Max;
                float numerator = sliders[i].value - sliders[i].Max;
                float relativeValue = numerator / denominator;
                float translationX = (1 - relativeValue) * sliders[i].BGTex.Width;
                SB.Draw(sliders[i].Tex, new Vector2(translationX + sliders[i].position.X - (sliders[i].Tex.Width / 2), sliders[i].position.Y), Microsoft.Xna.Framework.Color.White);
            }

            //draw graphics
            for (int i = 0; i < NumberGraphics; ++i)
            {                
                // A NULL graphic is skipped. Graphics are drawn from their top-left corner, unlike
                // buttons.
                if (graphics[i].Image != null)
                {                    
                    int posX = (int)(graphics[i].Start_Position.X + backgroundPos.X );
                    int posY = (int)(graphics[i].Start_Position.Y + backgroundPos.Y);
                    int width = graphics[i].Image.Width;
                    int height = graphics[i].Image.Height;
                    Rectangle originalRectangle = new Rectangle(0, 0, width, height);
                    Rectangle destination = new Rectangle(posX,posY,width,height);
                    SB.Draw(graphics[i].Image, destination, Microsoft.Xna.Framework.Color.White);
                    if (graphics[i].UnlockLevel > Graphics_Settings.GameUnlockLevel)
                    {
                        // The lock mark is a square as wide as the shorter side, at the graphic's
                        // top-left corner.
                        int xMarkRectWidth = Math.Min(destination.Width, destination.Height);
                        Rectangle dest = new Rectangle(destination.X, destination.Y, xMarkRectWidth, xMarkRectWidth);
                        SB.Draw(xMark, dest, Microsoft.Xna.Framework.Color.White);
                    }
                }
            }

            //TextBox
            for (int i = 0; i < numTextBoxes; ++i)
            {
                SB.DrawString(SF, txtBoxes[i].text,
                        txtBoxes[i].position, txtBoxes[i].color, 0f, Vector2.Zero, txtBoxes[i].scale,
                        SpriteEffects.None, 0);
            }

            //draw buttons
            for (int i = 0; i < NumberButtons.Length; ++i)
            {
                // Buttons are drawn centred on Position plus backgroundPos, using half the image
                // size as the origin. The selected one is scaled: a 100 by 40 image at scale 1.2
                // draws 120 by 48 around the same centre.
                for (int j = 0; j < NumberButtons[i]; ++j)
                {                    
                    int posX = (int)(buttons[i][j].Position.X + backgroundPos.X);
                    int posY = (int)(buttons[i][j].Position.Y + backgroundPos.Y);
                    int width = buttons[i][j].Image.Width;
                    int height = buttons[i][j].Image.Height;
                    Rectangle originalRectangle = new Rectangle(0, 0, width, height);
                    Rectangle destination = new Rectangle(posX, posY, width, height);
                    if (j == currentButton && i == currentButtonGroup)
                    {
                        width = (int)(buttons[i][j].Image.Width * scale);
                        height = (int)(buttons[i][j].Image.Height * scale);

                        destination = new Rectangle(posX, posY, width, height);
                        if (this.buttons[i][j].ButtonHightlight != null)
                        {
                            // The highlight takes the button's destination rectangle and its own
                            // centre as origin, so it is stretched to the button's drawn size.
                            Rectangle sourceRectangle = destination;
                            SB.Draw(
                                this.buttons[i][j].ButtonHightlight, 
                                sourceRectangle,
                                null,
                                Microsoft.Xna.Framework.Color.White,
                                0,
                                new Vector2(this.buttons[i][j].ButtonHightlight.Width / 2, this.buttons[i][j].ButtonHightlight.Height / 2),
                                SpriteEffects.None, 
                                0);
                        }
                        // Only the selected button shows its tooltip, in black at ToolTipPos,
                        // without the background offset.
                        if (this.buttons[i][j].TOOLTIP != "NULL" && this.buttons[i][j].TOOLTIP != "null")
                        {
                            Vector2 ToolTipPos = buttons[i][j].ToolTipPos;
                            SB.DrawString(SF, buttons[i][j].TOOLTIP, ToolTipPos, Microsoft.Xna.Framework.Color.Black);
                        }
                    }
                    if (buttons[i][j].visible == true)
                    {
                        if (buttons[i][j].enabled == true)
                        {
                            SB.Draw(this.buttons[i][j].Image, destination, null, Microsoft.Xna.Framework.Color.White, 0, new Vector2(this.buttons[i][j].Image.Width / 2, this.buttons[i][j].Image.Height / 2), SpriteEffects.None, 0);
                        }
                        else
                        {
                            // Disabled buttons are tinted grey.
                            SB.Draw(this.buttons[i][j].Image, destination, null, Microsoft.Xna.Framework.Color.Gray, 0, new Vector2(this.buttons[i][j].Image.Width / 2, this.buttons[i][j].Image.Height / 2), SpriteEffects.None, 0);
                        }
                    }

                    // Each NULL behaviour draws the X mark again at the same spot; locked buttons
                    // and unrecognised behaviours reach here.
                    for (int k = 0; k < this.buttons[i][j].behaviour.Length; ++k)
                    {
                        if (this.buttons[i][j].behaviour[k] == Button_Behaviour.NULL)
                        {
                            int xMarkRectWidth = Math.Min(destination.Width, destination.Height);
                            Rectangle dest = new Rectangle(destination.X, destination.Y, xMarkRectWidth, xMarkRectWidth);
                            SB.Draw(xMark, dest, null, Microsoft.Xna.Framework.Color.White, 0, new Vector2(xMark.Width / 2, xMark.Height / 2), SpriteEffects.None, 0);
                        }
                    }

                    if (this.buttons[i][j].zMarkFlag == true)
                    {
                        SB.Draw(zMark, destination, null, Microsoft.Xna.Framework.Color.White, 0, new Vector2(zMark.Width / 2, zMark.Height / 2), SpriteEffects.None, 0);
                    }

                    if (this.buttons[i][j].yMarkFlag == true)
                    {
                        SB.Draw(yMark, destination, null, Microsoft.Xna.Framework.Color.White, 0, new Vector2(yMark.Width / 2, yMark.Height / 2), SpriteEffects.None, 0);
                    }
                }
            }

            SB.End();

            // The cursor batch uses the identity matrix, so the cursor sits at the raw mouse
            // position, while its size still comes from the transformed box.
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Matrix.Identity);
            if (drawCursor == true)
            {
                if (IsMouseOnMenu() == true)
                {
                    Rectangle cursorDestination = TransformRectangle(GlobalTransMatrix, MenuCursor.Width, MenuCursor.Height);
                    cursorDestination.X = currentMouseState.X;
                    cursorDestination.Y = currentMouseState.Y;
                    SB.Draw(MenuCursor, cursorDestination, Microsoft.Xna.Framework.Color.White);
                }
            }
            SB.End();
        }

        /// <summary>
        /// With true, the cursor is drawn only while IsMouseOnMenu holds; with false, it is always
        /// drawn. It opens its own batch, so it can be called outside draw.
        /// </summary>
        public void DrawCursor(bool check4MouseOnMenu)
        {
            if (check4MouseOnMenu)
            {
                check4MouseOnMenu = IsMouseOnMenu();
            }
            else
            {
                check4MouseOnMenu = true;
            }
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Matrix.Identity);
            if (check4MouseOnMenu == true)
            {
                Rectangle cursorDestination = TransformRectangle(GlobalTransMatrix, MenuCursor.Width, MenuCursor.Height);
                cursorDestination.X = currentMouseState.X;
                cursorDestination.Y = currentMouseState.Y;
                SB.Draw(MenuCursor, cursorDestination, Microsoft.Xna.Framework.Color.White);
            }
            SB.End();
        }

        /// <summary>
        /// Draws with its top-left corner at position, under the global transform, in a batch of
        /// its own.
        /// </summary>
        public void DrawSpecialString(ref String text, ref Vector2 position, ref Color color)
        {
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, GlobalTransMatrix);
            SB.DrawString(SF, text, position, color);
            SB.End();
        }

        /// <summary>
        /// Draws the texture centred on position at its own size, rotated by rotation radians
        /// around its centre.
        /// </summary>
        public void DrawSpecialTexture(ref Texture2D txture, ref Vector2 position, ref float rotation)
        {
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, GlobalTransMatrix);
            Rectangle destination = new Rectangle((int)position.X, (int)position.Y, txture.Width, txture.Height);
            SB.Draw(txture, destination, null, Microsoft.Xna.Framework.Color.White, rotation, new Vector2(txture.Width / 2, txture.Height / 2), SpriteEffects.None, 0f);
            SB.End();
        }

        /// <summary>
        /// Same as the rotating form, with no rotation.
        /// </summary>
        public void DrawSpecialTexture(ref Texture2D txture, ref Vector2 position)
        {
            SB.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, GlobalTransMatrix);
            Rectangle destination = new Rectangle((int)position.X, (int)position.Y, txture.Width, txture.Height);
            SB.Draw(txture, destination, null, Microsoft.Xna.Framework.Color.White, 0, new Vector2(txture.Width / 2, txture.Height / 2), SpriteEffects.None, 0);
            SB.End();
        }
        /// <summary>
        /// Rewrites this menu's script file in the order the constructor reads it. The // section
        /// headers and blank lines it adds are skipped on load. Values come from the current state,
        /// so changes made through the set, Add, Remove and Edit methods are saved, and so are
        /// runtime values such as slider positions moved by incrementSlider.
        /// </summary>
        public void SaveScript()
        {
            String SCRIPT_FOLDER_NAME = @"./Content/Menu/Scripts/"; 
            String ScriptPath = SCRIPT_FOLDER_NAME + currentMenuNumber + ".txt";
            StreamWriter writer = File.CreateText(ScriptPath);

            writer.WriteLine("//BG Section");
            if (BackgroundImage == null)
            {
                writer.WriteLine(@"NULL");
            }
            else
            {
                // Tag is the bare file name, which the constructor extends back to a full path.
                writer.WriteLine(BackgroundImage.Tag);
            }
            // The enum name is FIT_TO_SCREEN or ORIGINAL_SIZE, which the constructor tests
            // directly, and the offset is written only for the latter, as the constructor expects.
            writer.WriteLine(BK_Options.ToString());
            if (BK_Options != Background_Options.FIT_TO_SCREEN)
            {
                writer.WriteLine(backgroundPos.X);
                writer.WriteLine(backgroundPos.Y);
            }

            writer.WriteLine("");
            writer.WriteLine("// Cycle Graphics Section");
            writer.WriteLine(NumberCycleGraphics);
            for (int i = 0; i < NumberCycleGraphics; ++i)
            {
                writer.WriteLine(cycleGraphicsDirectoryName[i]);
                // Folder name then slot index, the two-line form the constructor reads.
                writer.WriteLine(cycle_Graphics[i].Index);
            }

            writer.WriteLine("");
            writer.WriteLine("//Music Section");
            writer.WriteLine(backgroundMusicName);
            writer.WriteLine(ButtonChangeMusicName);

            writer.WriteLine("");
            writer.WriteLine("//3D Viewport: Now depreciated");
            writer.WriteLine("NULL"); //the game how uses states does not need this anymore

            writer.WriteLine("");
            writer.WriteLine("//Sliders Section");
            writer.WriteLine(NumberSliders);
            for (int i = 0; i < NumberSliders; ++i)
            {
                writer.WriteLine(sliders[i].BGTex.Tag);
                writer.WriteLine(sliders[i].Tex.Tag);
                writer.WriteLine(sliders[i].Min);
                writer.WriteLine(sliders[i].Max);
                writer.WriteLine(sliders[i].step);
                writer.WriteLine(sliders[i].value);
                writer.WriteLine(sliders[i].position.X);
                writer.WriteLine(sliders[i].position.Y);
                writer.WriteLine(sliders[i].Identifier);
            }

            writer.WriteLine("");
            writer.WriteLine("//Graphics Section");
            writer.WriteLine(NumberGraphics);
            for (int i = 0; i < NumberGraphics; ++i)
            {
                writer.WriteLine(graphics[i].readLineInfo);
                writer.WriteLine(graphics[i].Start_Position.X);
                writer.WriteLine(graphics[i].Start_Position.Y);
            }

            writer.WriteLine("");
            writer.WriteLine("//Text Boxes");
            writer.WriteLine(numTextBoxes);
            for (int i = 0; i < numTextBoxes; ++i)
            {
                writer.WriteLine(txtBoxes[i].text);
                writer.WriteLine(txtBoxes[i].position.X);
                writer.WriteLine(txtBoxes[i].position.Y);
                writer.WriteLine(txtBoxes[i].scale);
                writer.WriteLine(txtBoxes[i].color.R);
                writer.WriteLine(txtBoxes[i].color.G);
                writer.WriteLine(txtBoxes[i].color.B);
                writer.WriteLine(txtBoxes[i].ID);
            }


            writer.WriteLine("//Buttons Section");
            writer.WriteLine(NumButtonGroups);
            for (int group = 0; group < NumButtonGroups; ++group)
            {
                // The group header starts with //, so the loader skips it.
                writer.WriteLine("//Button Group Number" + group);
                writer.WriteLine(NumberButtons[group]);
                for (int i = 0; i < NumberButtons[group]; ++i)
                {
                    writer.WriteLine(buttons[group][i].Image.Tag);
                    writer.WriteLine(buttons[group][i].Position.X);
                    writer.WriteLine(buttons[group][i].Position.Y);
                    writer.WriteLine(buttons[group][i].button);
                    int behaviourLength = buttons[group][i].behaviour.Length;
                    writer.WriteLine(behaviourLength);
                    int cycleGaphicKeyCounter = 0;
                    int cycleGaphicValueCounter = 0;
                    for (int j = 0; j < behaviourLength; ++j)
                    {
                        // Each behaviour is written as an optional DOUBLECLICK_, then the enum
                        // name, then _value when the value is not empty. The result has the same
                        // shape setBehaviourValues parses: a SET_LEVEL with LevelID 3 becomes
                        // SET_LEVEL_3. Behaviours without a case, such as GAME_START, are written
                        // bare.
                        Button_Behaviour behaior = buttons[group][i].behaviour[j];
                        String value = "";
                        switch (behaior)
                        {
                            case Button_Behaviour.SET_PLAYER:
                                value = buttons[group][i].playerName;
                                break;

                            case Button_Behaviour.SET_LEVEL:
                                value = buttons[group][i].LevelID.ToString();
                                break;

                            case Button_Behaviour.SET_SLIDERUP:
                                value = buttons[group][i].SliderID.ToString();
                                break;

                            case Button_Behaviour.SET_SLIDERDOWN:
                                value = buttons[group][i].SliderID.ToString();
                                break;

                            case Button_Behaviour.ADD2STRINGLIST1:
                                value = buttons[group][i].ADD2StringList1Value; //used for string 1 list
                                break;

                            case Button_Behaviour.ADD2STRINGLIST2:
                                value = buttons[group][i].ADD2StringList2Value; //used for string 2 list
                                break;

                            case Button_Behaviour.ADD2INTLIST1:
                                value = buttons[group][i].ADD2IntList1Value.ToString(); //used for int 1 list
                                break;

                            case Button_Behaviour.ADD2INTLIST2:
                                value = buttons[group][i].ADD2IntList2Value.ToString(); //used for int 2 list
                                break;

                            case Button_Behaviour.ADD2FLOATLIST:
                                value = buttons[group][i].ADD2FloatListValue.ToString(); //used for float list
                                break;

                            case Button_Behaviour.SETINTVAR1:
                                value = buttons[group][i].SETIntVar1.ToString();
                                break;

                            case Button_Behaviour.SETINTVAR2:
                                value = buttons[group][i].SETIntVar2.ToString();
                                break;

                            case Button_Behaviour.SETFLOATVAR1:
                                value = buttons[group][i].SETFloatVar1.ToString();
                                break;

                            case Button_Behaviour.SETFLOATVAR2:
                                value = buttons[group][i].SETFloatVar2.ToString();
                                break;

                            case Button_Behaviour.SETBOOLVAR1:
                                value = buttons[group][i].SETBoolVar1.ToString();
                                break;

                            case Button_Behaviour.SETBOOLVAR2:
                                value = buttons[group][i].SETBoolVar2.ToString();
                                break;

                            case Button_Behaviour.SETSTRINGVAR1:
                                value = buttons[group][i].SETStringVar1;
                                break;

                            case Button_Behaviour.SETSTRINGVAR2:
                                value = buttons[group][i].SETStringVar2;
                                break;

                            case Button_Behaviour.SETSTRINGVAR3:
                                value = buttons[group][i].SETStringVar3;
                                break;

                            case Button_Behaviour.SETSTRINGVAR4:
                                value = buttons[group][i].SETStringVar4;
                                break;

                            case Button_Behaviour.SETSTRINGVAR1_FROMTEXTBOX:
                                value = buttons[group][i].textBoxID_ForString1;
                                break;
                            case Button_Behaviour.SETSTRINGVAR2_FROMTEXTBOX:
                                value = buttons[group][i].textBoxID_ForString2;
                                break;
                            case Button_Behaviour.SETSTRINGVAR3_FROMTEXTBOX:
                                value = buttons[group][i].textBoxID_ForString3;
                                break;
                            case Button_Behaviour.SETSTRINGVAR4_FROMTEXTBOX:
                                value = buttons[group][i].textBoxID_ForString4;
                                break;

                            case Button_Behaviour.GOTO_MENU:
                                value = buttons[group][i].MenuID;
                                break;

                            case Button_Behaviour.NEW_MENU:
                                value = buttons[group][i].MenuID;
                                break;

                            case Button_Behaviour.SAVE_SETTINGS:
                                value = buttons[group][i].parametreName;
                                break;

                            case Button_Behaviour.SET_GRAPHIC:
                                value = buttons[group][i].setGraphicIndex.ToString() + "_" + buttons[group][i].setGraphicName;
                                break;

                            case Button_Behaviour.SET_TEXTBOX_NEWMENU:
                                value = buttons[group][i].textBoxText + "_" + buttons[group][i].textBoxID;
                                break;

                            case Button_Behaviour.SET_GRAPHIC_NEWMENU:
                                value = buttons[group][i].setGraphicIndex.ToString() + "_" + buttons[group][i].setGraphicName;
                                break;

                            case Button_Behaviour.GRAPHIC_DIRECTORYUP:
                                value = buttons[group][i].cycleGraphicKey[cycleGaphicKeyCounter];
                                cycleGaphicKeyCounter++;
                                break;

                            case Button_Behaviour.GRAPHIC_DIRECTORYDOWN:
                                value = buttons[group][i].cycleGraphicKey[cycleGaphicKeyCounter];
                                cycleGaphicKeyCounter++;
                                break;

                            case Button_Behaviour.GRAPHIC_DIRECTORYSET:
                                value = buttons[group][i].cycleGraphicKey[cycleGaphicKeyCounter] + "_" + buttons[group][i].cycleGraphicValue[cycleGaphicValueCounter];
                                cycleGaphicKeyCounter++;
                                cycleGaphicValueCounter++;
                                break;

                            case Button_Behaviour.LAUNCH_BROWSER:
                                value = buttons[group][i].browserURL;
                                break;

                            //increment text box as int
                            case Button_Behaviour.INCREMENT_TEXTBOXASINT:
                                value = buttons[group][i].textBoxID;
                                break;
                            case Button_Behaviour.DECREMENT_TEXTBOXASINT:
                                value = buttons[group][i].textBoxID;
                                break;

                            case Button_Behaviour.SET_TEXTBOX2MAXVAL:
                                value = buttons[group][i].textBoxID;
                                break;

                            case Button_Behaviour.GAME_EXIT:
                                value = "";
                                break;

                            case Button_Behaviour.NONE:
                                value = "";
                                break;
                        }
                        String tempBhvr = "";
                        // The enum's name is written, which getButtonBehaviourFromString
                        // classifies on load.
                        if (buttons[group][i].singleDounbleClickFlag[j])
                        {
                            tempBhvr = "DOUBLECLICK_" + buttons[group][i].behaviour[j];
                        }
                        else
                        {
                            tempBhvr = "" + buttons[group][i].behaviour[j];
                        }
                        if (value != "")
                        {
                            tempBhvr += "_" + value;
                        }
                        writer.WriteLine(tempBhvr);
                    }


                    if (buttons[group][i].ButtonHightlight == null)
                    {
                        writer.WriteLine("NULL");
                    }
                    else
                    {
                        writer.WriteLine(buttons[group][i].ButtonHightlight.Tag);
                    }
                    // Stands in the slot the constructor reads and discards after the highlight.
                    writer.WriteLine("NULL");

                    writer.WriteLine(buttons[group][i].TOOLTIP);
                    // Tooltip positions are written only for a real tooltip, matching the
                    // constructor's conditional read.
                    if (buttons[group][i].TOOLTIP != "NULL" && buttons[group][i].TOOLTIP != "null")
                    {
                        writer.WriteLine(buttons[group][i].ToolTipPos.X);
                        writer.WriteLine(buttons[group][i].ToolTipPos.Y);
                    }
                    writer.WriteLine(buttons[group][i].UnlockLevel);
                    // The enum name matches the strings the constructor compares for
                    // RolloverAction.
                    writer.WriteLine(buttons[group][i].RolloverAction);
                    writer.WriteLine(buttons[group][i].distance);
                    writer.WriteLine(buttons[group][i].speed);
                    writer.WriteLine(buttons[group][i].CheckNullGraphic);
                    writer.WriteLine("");
                }
            }

            writer.WriteLine("");

            writer.Close();
            writer.Dispose();
        }

        /// <summary>
        /// Takes a full path, unlike the constructor, which builds the path from a bare name. Tag
        /// keeps the name without extension so SaveScript writes the bare form. A missing file
        /// clears the background.
        /// </summary>
        public void ChangeBGImage(string BGImageFullPath)
        {
            if (File.Exists(BGImageFullPath))
            {
                BackgroundImage = Asset_Handler.getTextureFromFilePath(BGImageFullPath);
                BackgroundImage.Tag = Path.GetFileNameWithoutExtension(BGImageFullPath);
            }
            else
            {
                BackgroundImage = null;
            }
        }

        /// <summary>
        /// Any value other than FIT_TO_SCREEN selects ORIGINAL_SIZE. backgroundPos is left as it
        /// is.
        /// </summary>
        public void setBGType(String BGType)
        {
            if (BGType == "FIT_TO_SCREEN")
            {
                this.BK_Options = Background_Options.FIT_TO_SCREEN;
            }
            else
            {
                this.BK_Options = Background_Options.ORIGINAL_SIZE;
            }
        }

        public String getBGType()
        {
            return this.BK_Options.ToString();
        }

        /// <summary>
        /// Ignored in FIT_TO_SCREEN mode, so the offset stays as it was.
        /// </summary>
        public void setBGPosition(Vector2 position)
        {
            if (this.BK_Options == Background_Options.ORIGINAL_SIZE)
            {
                backgroundPos = position;
            }
        }

        public Vector2 getBGPosition()
        {
            return backgroundPos;
        }

        /// <summary>
        /// Returns the array itself, not a copy.
        /// </summary>
        public String[] getCycleGraphicDirectories()
        {
            return this.cycleGraphicsDirectoryName;
        }

        /// <summary>
        /// Returns a new array of each set's graphics slot.
        /// </summary>
        public int[] getCycleGraphicIndices()
        {
            int[] InDeX = new int[NumberCycleGraphics];
            for (int i = 0; i < NumberCycleGraphics; ++i)
            {
                InDeX[i] = this.cycle_Graphics[i].Index;
            }
            return InDeX;
        }

        /// <summary>
        /// Grows both parallel arrays by one, keeping only each old set's Index and folder name,
        /// then reloads every set from disk. As a result every set, old and new, goes back to its
        /// first texture, and its graphics slot shows it. The new folder must contain valid files,
        /// or the reload throws.
        /// </summary>
        public void AddCycleGraphic(String DirectoryName, int Index)
        {
            CycleGraphics[] oldCycleGraphics = new CycleGraphics[NumberCycleGraphics];
            for (int i = 0; i < NumberCycleGraphics; ++i)
            {
                oldCycleGraphics[i].Index = cycle_Graphics[i].Index;
            }

            String[] key = new String[NumberCycleGraphics];
            for (int i = 0; i < NumberCycleGraphics; ++i)
            {
                key[i] = cycleGraphicsDirectoryName[i];
            }

            ++NumberCycleGraphics;

            this.cycle_Graphics = new CycleGraphics[NumberCycleGraphics];
            for (int i = 0; i < NumberCycleGraphics - 1; ++i)
            {
                this.cycle_Graphics[i].Index = oldCycleGraphics[i].Index;
            }

            this.cycleGraphicsDirectoryName = new String[NumberCycleGraphics];
            for (int i = 0; i < NumberCycleGraphics - 1; ++i)
            {
                this.cycleGraphicsDirectoryName[i] = key[i];
            }

            this.cycleGraphicsDirectoryName[NumberCycleGraphics - 1] = DirectoryName;
            this.cycle_Graphics[NumberCycleGraphics - 1] = new CycleGraphics();
            this.cycle_Graphics[NumberCycleGraphics - 1].Index = Index;

            loadCycleGraphicsTextures(cycleGraphicsDirectoryName);            
        }

        /// <summary>
        /// Copies every set except removeAtIndex into new arrays, keeping each set's textures and
        /// current position. The removed set's graphics slot keeps the texture it last showed.
        /// </summary>
        public void RemoveCycleGraphics(int removeAtIndex)
        {
            CycleGraphics[] tempCgs = new CycleGraphics[NumberCycleGraphics - 1];
            String[] tempNames = new String[NumberCycleGraphics - 1];
            int counter = 0;

            for (int i = 0; i < NumberCycleGraphics; ++i)
            {
                if (i != removeAtIndex)
                {
                    tempCgs[counter].currentIndex = cycle_Graphics[i].currentIndex;
                    tempCgs[counter].key = cycle_Graphics[i].key;
                    tempCgs[counter].number = cycle_Graphics[i].number;
                    tempCgs[counter].Index = cycle_Graphics[i].Index;
                    tempNames[counter] = cycleGraphicsDirectoryName[i];

                    tempCgs[counter].UnlockLevel = new int[cycle_Graphics[i].number];
                    tempCgs[counter].cycleGraphicsTextures = new Texture2D[cycle_Graphics[i].number];

                    for (int j = 0; j < cycle_Graphics[i].number; ++j)
                    {
                        tempCgs[counter].cycleGraphicsTextures[j] = cycle_Graphics[i].cycleGraphicsTextures[j];
                        tempCgs[counter].UnlockLevel[j] = cycle_Graphics[i].UnlockLevel[j];
                    }
                    counter++;
                }
            }

            NumberCycleGraphics--;
            this.cycle_Graphics = new CycleGraphics[NumberCycleGraphics];
            this.cycleGraphicsDirectoryName = new String[NumberCycleGraphics];
            for (int i = 0; i < NumberCycleGraphics; ++i)
            {
                this.cycle_Graphics[i].currentIndex = tempCgs[i].currentIndex;
                this.cycle_Graphics[i].key = tempCgs[i].key;
                this.cycle_Graphics[i].Index = tempCgs[i].Index;
                this.cycle_Graphics[i].number = tempCgs[i].number;

                this.cycle_Graphics[i].cycleGraphicsTextures = new Texture2D[tempCgs[i].number];
                this.cycle_Graphics[i].UnlockLevel = new int[tempCgs[i].number];

                for (int j = 0; j < tempCgs[i].number; ++j)
                {
                    this.cycle_Graphics[i].cycleGraphicsTextures[j] = tempCgs[i].cycleGraphicsTextures[j];
                    this.cycle_Graphics[i].UnlockLevel[j] = tempCgs[i].UnlockLevel[j];
                }
                this.cycleGraphicsDirectoryName[i] = tempNames[i];
            }
        }

        /// <summary>
        /// Appends a box whose MinValue and MaxValue cover the full Int16 range, unlike boxes
        /// loaded by the constructor.
        /// </summary>
        public void AddTextBox(String ID, String text, Vector2 pos, float scale, Microsoft.Xna.Framework.Color col)
        {
            textBox[] tempTextBox = new textBox[numTextBoxes];
            for (int i = 0; i < numTextBoxes; ++i)
            {
                tempTextBox[i] = new textBox(txtBoxes[i]);                
            }

            ++numTextBoxes;

            this.txtBoxes = new textBox[numTextBoxes];
            for (int i = 0; i < numTextBoxes - 1; ++i)
            {
                this.txtBoxes[i] = new textBox(tempTextBox[i]);
            }

            this.txtBoxes[numTextBoxes - 1] = new textBox();
            this.txtBoxes[numTextBoxes - 1].text = text;
            this.txtBoxes[numTextBoxes - 1].scale = scale;
            this.txtBoxes[numTextBoxes - 1].position = pos;
            this.txtBoxes[numTextBoxes - 1].color = col;
            this.txtBoxes[numTextBoxes - 1].ID = ID;
            this.txtBoxes[numTextBoxes - 1].MinValue = Int16.MinValue;
            this.txtBoxes[numTextBoxes - 1].MaxValue = Int16.MaxValue;
        }

        /// <summary>
        /// Parses the text as an int with the invariant culture and adds one while it is below
        /// MaxValue; text 7 with MaxValue 7 stays 7. Text that is not an integer throws
        /// FormatException.
        /// </summary>
        public void incrementTextBoxTextAsINT(int index)
        {
            int val = int.Parse(this.txtBoxes[index].text, CultureInfo.InvariantCulture);

            if (val < this.txtBoxes[index].MaxValue)
            {
                val++;
            }
            this.txtBoxes[index].text = val.ToString();
        }

        /// <summary>
        /// Subtracts one while the value is above MinValue; text 0 with MinValue 0 stays 0.
        /// </summary>
        public void decrementTextBoxTextAsINT(int index)
        {
            int val = int.Parse(this.txtBoxes[index].text, CultureInfo.InvariantCulture);
            if (val > this.txtBoxes[index].MinValue)
            {
                val--;
            }
            this.txtBoxes[index].text = val.ToString();
        }

        public void setTextBoxText2Max(int index)
        {
            this.txtBoxes[index].text = this.txtBoxes[index].MaxValue.ToString();
        }

        /// <summary>
        /// Finds the first box whose ID matches the selected button's textBoxID. An unknown ID does
        /// nothing, and the method needs a selection.
        /// </summary>
        public void incrementTextBoxTextAsINTFromID()
        {
            int indexFromID = -1;
            for (int i = 0; i < numTextBoxes; ++i)
            {
                if (this.txtBoxes[i].ID == this.buttons[currentButtonGroup][currentButton].textBoxID)
                {
                    indexFromID = i;
                    break;
                }
            }
            if (indexFromID != -1)
            {
                incrementTextBoxTextAsINT(indexFromID);
            }
        }
        public void decrementTextBoxTextAsINTFromID()
        {
            int indexFromID = -1;
            for (int i = 0; i < numTextBoxes; ++i)
            {
                if (this.txtBoxes[i].ID == this.buttons[currentButtonGroup][currentButton].textBoxID)
                {
                    indexFromID = i;
                    break;
                }
            }
            if (indexFromID != -1)
            {
                decrementTextBoxTextAsINT(indexFromID);
            }
        }

        /// <summary>
        /// Same lookup as the increment helper, then sets the text to MaxValue, which is 0 for a
        /// box loaded by the constructor until a maximum is set.
        /// </summary>
        public void setTextBoxText2MaxFromID()
        {
            int indexFromID = -1;
            for (int i = 0; i < numTextBoxes; ++i)
            {
                if (this.txtBoxes[i].ID == this.buttons[currentButtonGroup][currentButton].textBoxID)
                {
                    indexFromID = i;
                    break;
                }
            }
            if (indexFromID != -1)
            {
                this.txtBoxes[indexFromID].text = this.txtBoxes[indexFromID].MaxValue.ToString();
            }
        }

        public void setTextBoxText(int index, String text)
        {
            txtBoxes[index].text = text;
        }

        public void setTextBoxID(int index, String ID)
        {
            txtBoxes[index].ID = ID;
        }
        /// <summary>
        /// Changes only the first box with this ID.
        /// </summary>
        public void setTextBoxMinValueID(Int16 minVal, String ID)
        {
            for (int i = 0; i < this.numTextBoxes; ++i)
            {
                if (this.txtBoxes[i].ID == ID)
                {
                    txtBoxes[i].MinValue = minVal;
                    break;
                }
            }
        }
        public void setTextBoxMaxValueID(Int16 maxVal, String ID)
        {
            for (int i = 0; i < this.numTextBoxes; ++i)
            {
                if (this.txtBoxes[i].ID == ID)
                {
                    txtBoxes[i].MaxValue = maxVal;
                    break;
                }
            }
        }

        public void setTextBoxPos(int index, Vector2 Pos)
        {
            txtBoxes[index].position = Pos;
        }

        public void setTextBoxScale(int index, float scale)
        {
            txtBoxes[index].scale = scale;
        }

        public void setTextBoxColor(int index, Microsoft.Xna.Framework.Color color)
        {
            txtBoxes[index].color = color;
        }

        public void setTextBoxColorID(String ID, Microsoft.Xna.Framework.Color color)
        {
            int index = -1;
            for (int i = 0; i < this.numTextBoxes; ++i)
            {
                if (this.txtBoxes[i].ID == ID)
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                txtBoxes[index].color = color;
            }
        }

        public void setTextBoxTextByID(String ID, String text)
        {
            int index = -1;
            for (int i = 0; i < this.numTextBoxes; ++i)
            {
                if (this.txtBoxes[i].ID == ID)
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                setTextBoxText(index, text);
            }
        }

        /// <summary>
        /// Copies every box except removeAtIndex, so later boxes move down one index.
        /// </summary>
        public void RemoveTextBox(int removeAtIndex)
        {
            textBox[] tempTextBox = new textBox[numTextBoxes - 1];
            int j = 0;
            for (int i = 0; i < numTextBoxes; ++i)
            {
                if (i != removeAtIndex)
                {
                    tempTextBox[j] = new textBox(txtBoxes[i]);
                    j++;
                }
            }

            --numTextBoxes;

            this.txtBoxes = new textBox[numTextBoxes];
            for (int i = 0; i < numTextBoxes; ++i)
            {
                this.txtBoxes[i] = new textBox(tempTextBox[i]);
            }
        }

        /// <summary>
        /// Each entry has the form "ID : text", for example "score : 10".
        /// </summary>
        public String[] getTextBoxes()
        {
            String[] rt = new String[numTextBoxes];
            for (int i = 0; i < numTextBoxes; ++i)
            {
                rt[i] = txtBoxes[i].ID + " : " + txtBoxes[i].text;
            }
            return rt;
        }


        /// <summary>
        /// Empty string when no box has this ID.
        /// </summary>
        public string getTextBoxTextByID(String ID)
        {
            int index = -1;
            for (int i = 0; i < this.numTextBoxes; ++i)
            {
                if (this.txtBoxes[i].ID == ID)
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                return this.getTextBoxText(index);
            }
            return "";
        }
        public String getTextBoxText(int index)
        {
            return txtBoxes[index].text;
        }

        public Vector2 getTextBoxPos(int index)
        {
            return txtBoxes[index].position;
        }

        public float getTextBoxScale(int index)
        {
            return txtBoxes[index].scale;
        }

        public Byte getTextBoxColorR(int index)
        {
            return txtBoxes[index].color.R;
        }

        public Byte getTextBoxColorG(int index)
        {
            return txtBoxes[index].color.G;
        }

        public Byte getTextBoxColorB(int index)
        {
            return txtBoxes[index].color.B;
        }

        public String getTextBoxID(int index)
        {
            return txtBoxes[index].ID;
        }

        public String[] getAllSliderIds()
        {
            String[] sliderIDs = new String[NumberSliders];
            for (int i = 0; i < NumberSliders; ++i)
            {
                sliderIDs[i] = sliders[i].Identifier;
            }
            return sliderIDs;
        }

        public String getSliderID(int Index)
        {
            return sliders[Index].Identifier;
        }

        public void setSliderID(int Index, String val)
        {
            sliders[Index].Identifier = val;
        }

        public Vector2 getSliderPosition(int Index)
        {
            return sliders[Index].position;
        }

        public void setSliderPosition(int Index, Vector2 pos)
        {
            sliders[Index].position = pos;
        }

        /// <summary>
        /// Tag holds the bare file name set at load or by setSliderBGName.
        /// </summary>
        public String getSliderBGName(int Index)
        {
            return sliders[Index].BGTex.Tag.ToString();
        }

        public void setSliderBGName(int Index, String fileName)
        {
            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
            sliders[Index].BGTex = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + fileName + ".xnb");
            sliders[Index].BGTex.Tag = fileName;
        }

        public String getSliderPointerName(int Index)
        {
            return sliders[Index].Tex.Tag.ToString();             
        }

        public void setSliderPointerName(int Index, String fileName)
        {
            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
            sliders[Index].Tex = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + fileName + ".xnb");
            sliders[Index].Tex.Tag = fileName;
        }

        public float getSliderMinVal(int Index)
        {
            return sliders[Index].Min;
        }

        public void setSliderMinVal(int Index, float minVal)
        {
            sliders[Index].Min = minVal;
        }

        public float getSliderMaxVal(int Index)
        {
            return sliders[Index].Max;
        }

        public void setSliderMaxVal(int Index, float maxVal)
        {
            sliders[Index].Max = maxVal;
        }

        public float getSliderDefaultVal(int Index)
        {
            return sliders[Index].value;
        }
        public void setSliderDefaultVal(int Index, float defVal)
        {
            sliders[Index].value = defVal;
        }

        public float getSliderStepVal(int Index)
        {
            return sliders[Index].step;
        }

        public void setSliderStepVal(int Index, float stepVal)
        {
            sliders[Index].step = stepVal;
        }

        /// <summary>
        /// Copies the existing sliders into a larger array and appends the new one, with its
        /// textures loaded from the textures folder. The parameters take max before min.
        /// </summary>
        public void AddSlider(String BGFileName, String PointerFileName, String ID, float maxVal, float minVal, float defVal, float stepVal, Vector2 position)
        {
            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
            Slider[] tempSliders = new Slider[NumberSliders];
            for (int i = 0; i < NumberSliders; ++i)
            {
                tempSliders[i] = new Slider();
                tempSliders[i].BGTex = sliders[i].BGTex;
                tempSliders[i].BGTex.Tag = sliders[i].BGTex.Tag;
                tempSliders[i].Identifier = sliders[i].Identifier;
                tempSliders[i].Max = sliders[i].Max;
                tempSliders[i].Min = sliders[i].Min;
                tempSliders[i].position = sliders[i].position;
                tempSliders[i].step = sliders[i].step;
                tempSliders[i].Tex = sliders[i].Tex;
                tempSliders[i].Tex.Tag = sliders[i].Tex.Tag;
                tempSliders[i].value = sliders[i].value;
            }

            ++NumberSliders;

            sliders = new Slider[NumberSliders];
            for (int i = 0; i < NumberSliders - 1; ++i)
            {
                sliders[i] = new Slider();
                sliders[i].BGTex = tempSliders[i].BGTex;
                sliders[i].BGTex.Tag = tempSliders[i].BGTex.Tag;
                sliders[i].Identifier = tempSliders[i].Identifier;
                sliders[i].Max = tempSliders[i].Max;
                sliders[i].Min = tempSliders[i].Min;
                sliders[i].position = tempSliders[i].position;
                sliders[i].step = tempSliders[i].step;
                sliders[i].Tex = tempSliders[i].Tex;
                sliders[i].Tex.Tag = tempSliders[i].Tex.Tag;
                sliders[i].value = tempSliders[i].value;
            }

            sliders[NumberSliders - 1] = new Slider();
            sliders[NumberSliders - 1].BGTex = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + BGFileName + ".xnb");
            sliders[NumberSliders - 1].BGTex.Tag = BGFileName;
            sliders[NumberSliders - 1].Identifier = ID;
            sliders[NumberSliders - 1].Max = maxVal;
            sliders[NumberSliders - 1].Min = minVal;
            sliders[NumberSliders - 1].position = position;
            sliders[NumberSliders - 1].step = stepVal;
            sliders[NumberSliders - 1].Tex = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + PointerFileName + ".xnb");
            sliders[NumberSliders - 1].Tex.Tag = PointerFileName;
            sliders[NumberSliders - 1].value = defVal;
        }

        /// <summary>
        /// Replaces the whole slider at Index, reloading both textures.
        /// </summary>
        public void EditSlider(int Index, String BGFileName, String PointerFileName, String ID, float maxVal, float minVal, float defVal, float stepVal, Vector2 position)
        {
            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
            sliders[Index] = new Slider();
            sliders[Index].BGTex = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + BGFileName + ".xnb");
            sliders[Index].BGTex.Tag = BGFileName;
            sliders[Index].Identifier = ID;
            sliders[Index].Max = maxVal;
            sliders[Index].Min = minVal;
            sliders[Index].position = position;
            sliders[Index].step = stepVal;
            sliders[Index].Tex = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + PointerFileName + ".xnb");
            sliders[Index].Tex.Tag = PointerFileName;
            sliders[Index].value = defVal;
        }

        /// <summary>
        /// Copies every slider except Index, so later sliders move down one index and any button
        /// SliderID pointing past it now names another slider.
        /// </summary>
        public void RemoveSlider(int Index)
        {
            Slider[] tempSliders = new Slider[NumberSliders - 1];
            int counter = 0;
            for (int i = 0; i < NumberSliders; ++i)
            {
                if (i != Index)
                {
                    tempSliders[counter] = new Slider();
                    tempSliders[counter].BGTex = sliders[i].BGTex;
                    tempSliders[counter].BGTex.Tag = sliders[i].BGTex.Tag;
                    tempSliders[counter].Identifier = sliders[i].Identifier;
                    tempSliders[counter].Max = sliders[i].Max;
                    tempSliders[counter].Min = sliders[i].Min;
                    tempSliders[counter].position = sliders[i].position;
                    tempSliders[counter].step = sliders[i].step;
                    tempSliders[counter].Tex = sliders[i].Tex;
                    tempSliders[counter].Tex.Tag = sliders[i].Tex.Tag;
                    tempSliders[counter].value = sliders[i].value;
                    counter++;
                }
            }

            --NumberSliders;

            sliders = new Slider[NumberSliders];
            for (int i = 0; i < NumberSliders; ++i)
            {
                sliders[i] = new Slider();
                sliders[i].BGTex = tempSliders[i].BGTex;
                sliders[i].BGTex.Tag = tempSliders[i].BGTex.Tag;
                sliders[i].Identifier = tempSliders[i].Identifier;
                sliders[i].Max = tempSliders[i].Max;
                sliders[i].Min = tempSliders[i].Min;
                sliders[i].position = tempSliders[i].position;
                sliders[i].step = tempSliders[i].step;
                sliders[i].Tex = tempSliders[i].Tex;
                sliders[i].Tex.Tag = tempSliders[i].Tex.Tag;
                sliders[i].value = tempSliders[i].value;
            }
        }

        /// <summary>
        /// Names exactly as stored, NULL included.
        /// </summary>
        public String[] getGrpahicsNames()
        {
            String[] graphicsStrings = new String[NumberGraphics];
            for (int i = 0; i < NumberGraphics; ++i)
            {
                graphicsStrings[i] = graphics[i].readLineInfo;
            }
            return graphicsStrings;
        }

        /// <summary>
        /// Appends a graphic with the caller's unlock level. SaveScript writes no unlock levels for
        /// graphics, so a reload resets it to 0.
        /// </summary>
        public void AddGraphic(String TextureName, Vector2 position, int unlockLevel)
        {
            Graphic[] tempGrphics = new Graphic[NumberGraphics];

            for (int i = 0; i < NumberGraphics; ++i)
            {
                tempGrphics[i] = new Graphic();
                tempGrphics[i].Image = graphics[i].Image;
                tempGrphics[i].readLineInfo = graphics[i].readLineInfo;
                tempGrphics[i].Start_Position = graphics[i].Start_Position;
                tempGrphics[i].UnlockLevel = graphics[i].UnlockLevel;
            }

            ++NumberGraphics;

            graphics = new Graphic[NumberGraphics];

            for (int i = 0; i < NumberGraphics - 1; ++i)
            {
                graphics[i] = new Graphic();
                graphics[i].Image = tempGrphics[i].Image;
                graphics[i].readLineInfo = tempGrphics[i].readLineInfo;
                graphics[i].Start_Position = tempGrphics[i].Start_Position;
                graphics[i].UnlockLevel = tempGrphics[i].UnlockLevel;
            }

            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
            if (TextureName == "NULL" || TextureName == "null")
            {
                graphics[NumberGraphics - 1].Image = null;
            }
            else
            {
                graphics[NumberGraphics - 1].Image = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + TextureName + ".xnb");
            }
            graphics[NumberGraphics - 1].readLineInfo = TextureName;
            graphics[NumberGraphics - 1].Start_Position = position;
            graphics[NumberGraphics - 1].UnlockLevel = unlockLevel;
        }

        /// <summary>
        /// Graphics after Index move down one slot, so their indices change.
        /// </summary>
        public void RemoveGraphic(int Index)
        {
            Graphic[] tempGrphics = new Graphic[NumberGraphics - 1];

            int counter = 0;
            for (int i = 0; i < NumberGraphics; ++i)
            {
                if (i != Index)
                {
                    tempGrphics[counter] = new Graphic();
                    tempGrphics[counter].Image = graphics[i].Image;
                    tempGrphics[counter].readLineInfo = graphics[i].readLineInfo;
                    tempGrphics[counter].Start_Position = graphics[i].Start_Position;
                    tempGrphics[counter].UnlockLevel = graphics[i].UnlockLevel;
                    counter++;
                }
            }

            --NumberGraphics;

            graphics = new Graphic[NumberGraphics];

            for (int i = 0; i < NumberGraphics; ++i)
            {
                graphics[i] = new Graphic();
                graphics[i].Image = tempGrphics[i].Image;
                graphics[i].readLineInfo = tempGrphics[i].readLineInfo;
                graphics[i].Start_Position = tempGrphics[i].Start_Position;
                graphics[i].UnlockLevel = tempGrphics[i].UnlockLevel;
            }

        }

        /// <summary>
        /// Replaces the whole entry; NULL in either case leaves Image null.
        /// </summary>
        public void EditGraphic(int Index, string TextureName, Vector2 position, int unlockLevel)
        {
            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
            graphics[Index] = new Graphic();
            if (TextureName == "NULL" || TextureName == "null")
            {
                graphics[Index].Image = null;
            }
            else
            {
                graphics[Index].Image = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + TextureName + ".xnb");
            }
            graphics[Index].readLineInfo = TextureName;
            graphics[Index].Start_Position = position;
            graphics[Index].UnlockLevel = unlockLevel;
        }

        public String getGraphicImageName(int Index)
        {
            return graphics[Index].readLineInfo;
        }

        public Vector2 getGraphicPosition(int Index)
        {
            return graphics[Index].Start_Position;
        }

        public int getGraphicUnlockLevel(int Index)
        {
            return graphics[Index].UnlockLevel;
        }

        /// <summary>
        /// This and the accessors that follow need a selection, since they index with
        /// currentButtonGroup and currentButton directly.
        /// </summary>
        public int getButtonSetGraphicIndex()
        {
            return this.buttons[currentButtonGroup][currentButton].setGraphicIndex;
        }

        public string getButtonSetGraphicName()
        {
            return this.buttons[currentButtonGroup][currentButton].setGraphicName;
        }

        public string getButtonSetTextBoxText()
        {
            return this.buttons[currentButtonGroup][currentButton].textBoxText;
        }

        public string getButtonSetTextBoxID()
        {
            return this.buttons[currentButtonGroup][currentButton].textBoxID;
        }

        public string getButtonSetTextBoxID_forString1()
        {
            return this.buttons[currentButtonGroup][currentButton].textBoxID_ForString1;
        }
        public string getButtonSetTextBoxID_forString2()
        {
            return this.buttons[currentButtonGroup][currentButton].textBoxID_ForString2;
        }
        public string getButtonSetTextBoxID_forString3()
        {
            return this.buttons[currentButtonGroup][currentButton].textBoxID_ForString3;
        }
        public string getButtonSetTextBoxID_forString4()
        {
            return this.buttons[currentButtonGroup][currentButton].textBoxID_ForString4;
        }

        /// <summary>
        /// Each entry has the form "(group,index) : tag", for example "(0,2) : play".
        /// </summary>
        public String[] getButtonNames()
        {
            List<String> names = new List<string>();
            for (int groupIndex = 0; groupIndex < NumButtonGroups; ++groupIndex)
            {
                for (int i = 0; i < NumberButtons[groupIndex]; ++i)
                {
                    names.Add("(" + groupIndex + "," + i + ") : " + buttons[groupIndex][i].Image.Tag.ToString());
                }
            }
            return names.ToArray();
        }

        public void setButtonImageName(int GroupIndex,int ButtonIndex, String imageName)
        {
            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
            buttons[GroupIndex][ButtonIndex].Image = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + imageName + ".xnb");
            buttons[GroupIndex][ButtonIndex].Image.Tag = imageName;
        }

        /// <summary>
        /// Index counts buttons across groups in order. With group sizes 2 and 3, Index 3 names
        /// group 1, button 1. An Index past the last button yields the last button, and a negative
        /// one yields the first.
        /// </summary>
        public String[] getButtonBehaviours(int Index)
        {
            int groupIndex = 0;
            int buttonIndex = 0;
            bool flag = false;
            for (int i = 0; i < NumButtonGroups; ++i)
            {
                for (int j = 0; j < NumberButtons[i]; ++j)
                {
                    groupIndex = i;
                    buttonIndex = j;
                    Index--;
                    if (Index < 0)
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    break;
                }
            }
            
            int count = buttons[groupIndex][buttonIndex].behaviour.Length;
            String[] rt = new string[count];
            for (int i = 0; i < count; ++i)
            {
                rt[i] = buttons[groupIndex][buttonIndex].behaviour[i].ToString();
            }
            return rt;
        }
        
        /// <summary>
        /// Rebuilds both parallel arrays from arrays that must each be at least as long as
        /// newBehaviours. Each value string must include its prefix, as setBehaviourValues expects,
        /// for example SET_LEVEL_3. The cycle graphic lists are appended to, not cleared.
        /// </summary>
        public void setBehaviours(int GroupIndex, int ButtonIndex, Button_Behaviour[] newBehaviours, String[] newBehaviourValues, Boolean [] newDoubleClickFlag)
        {
            int count = newBehaviours.Length;

            buttons[GroupIndex][ButtonIndex].behaviour = new Button_Behaviour[count];
            buttons[GroupIndex][ButtonIndex].singleDounbleClickFlag = new bool[count];
            for (int i = 0; i < count; ++i)
            {
                buttons[GroupIndex][ButtonIndex].behaviour[i] = newBehaviours[i];
                setBehaviourValues(newBehaviours[i], newBehaviourValues[i], GroupIndex, ButtonIndex);
                buttons[GroupIndex][ButtonIndex].singleDounbleClickFlag[i] = newDoubleClickFlag[i];
            }
        }

        public Vector2 getButtonPosition(int GroupIndex, int ButtonIndex)
        {
            return this.buttons[GroupIndex][ButtonIndex].Position;
        }

        public void setButtonPosition(int GroupIndex, int ButtonIndex, Vector2 newPosition)
        {
            this.buttons[GroupIndex][ButtonIndex].Position = newPosition;
        }

        /// <summary>
        /// Returns the button's own flag array, not a copy.
        /// </summary>
        public bool[] getButtonDoubleClickFlag(int GroupIndex, int ButtonIndex)
        {
            return this.buttons[GroupIndex][ButtonIndex].singleDounbleClickFlag;
        }

        public Buttons getButtonController(int GroupIndex, int ButtonIndex)
        {
            return this.buttons[GroupIndex][ButtonIndex].button;
        }

        public void setButtonController(int GroupIndex, int ButtonIndex, Buttons newButton)
        {
            this.buttons[GroupIndex][ButtonIndex].button = newButton;
        }

        public ANIMATION2D getButtonRolloverAction(int GroupIndex, int ButtonIndex)
        {
            return this.buttons[GroupIndex][ButtonIndex].RolloverAction;
        }

        public void setButtonRolloverAction(int GroupIndex, int ButtonIndex, ANIMATION2D newAction)
        {
            this.buttons[GroupIndex][ButtonIndex].RolloverAction = newAction;
        }

        public float getButtonRolloverDistance(int GroupIndex, int ButtonIndex)
        {
            return this.buttons[GroupIndex][ButtonIndex].distance;
        }

        public void setButtonRolloverDistance(int GroupIndex, int ButtonIndex, float newDistance)
        {
            this.buttons[GroupIndex][ButtonIndex].distance = newDistance;
        }

        public float getButtonRolloverSpeed(int GroupIndex, int ButtonIndex)
        {
            return this.buttons[GroupIndex][ButtonIndex].speed;
        }

        public void setButtonRolloverSpeed(int GroupIndex, int ButtonIndex, float newSpeed)
        {
            this.buttons[GroupIndex][ButtonIndex].speed = newSpeed;
        }

        public string getButtonRolloverToolTip(int GroupIndex, int ButtonIndex)
        {
            return this.buttons[GroupIndex][ButtonIndex].TOOLTIP;
        }

        public void setButtonRolloverToolTip(int GroupIndex, int ButtonIndex, string newToolTip)
        {
            this.buttons[GroupIndex][ButtonIndex].TOOLTIP = newToolTip;
        }

        public Vector2 getButtonRolloverToolTipPos(int GroupIndex, int ButtonIndex)
        {
            return this.buttons[GroupIndex][ButtonIndex].ToolTipPos;
        }

        public void setButtonRolloverToolTipPos(int GroupIndex, int ButtonIndex, Vector2 newToolTipPos)
        {
            this.buttons[GroupIndex][ButtonIndex].ToolTipPos = newToolTipPos;
        }

        public int getButtonUnlockLevel(int GroupIndex, int ButtonIndex)
        {
            return this.buttons[GroupIndex][ButtonIndex].UnlockLevel;
        }

        public void setButtonUnlockLevel(int GroupIndex, int ButtonIndex, int newUnlockLevel)
        {
            this.buttons[GroupIndex][ButtonIndex].UnlockLevel = newUnlockLevel;
        }

        public bool getButtonCheckNullGraphic(int GroupIndex, int ButtonIndex)
        {
            return this.buttons[GroupIndex][ButtonIndex].CheckNullGraphic;
        }

        public void setButtonCheckNullGraphic(int GroupIndex, int ButtonIndex, bool newCheckedFlag)
        {
            this.buttons[GroupIndex][ButtonIndex].CheckNullGraphic = newCheckedFlag;
        }

        /// <summary>
        /// Tags of every button in the group, in index order.
        /// </summary>
        public String[] getButtonNamesInGroup(int GroupIndex)
        {
            int count = NumberButtons[GroupIndex];
            String[] rt = new string[count];
            for (int i = 0; i < count; ++i)
            {
                rt[i] = buttons[GroupIndex][i].Image.Tag.ToString();
            }
            return rt;
        }

        /// <summary>
        /// NULL when the button has no highlight, matching what SaveScript writes.
        /// </summary>
        public String getButtonHightlightName(int groupIndex, int ButtonIndex)
        {
            if (buttons[groupIndex][ButtonIndex].ButtonHightlight != null)
            {
                return buttons[groupIndex][ButtonIndex].ButtonHightlight.Tag.ToString();
            }
            return "NULL";
        }

        /// <summary>
        /// Loads from a .png path, as the constructor does for highlights; NULL in either case
        /// removes the highlight.
        /// </summary>
        public void setButtonHightlight(int groupIndex, int ButtonIndex, String HighlightName)
        {
            String TEXTURES_FOLDER_NAME = @"./Content/Menu/Textures/";
            if (HighlightName == "null" || HighlightName == "NULL")
            {
                this.buttons[groupIndex][ButtonIndex].ButtonHightlight = null;
            }
            else
            {
                this.buttons[groupIndex][ButtonIndex].ButtonHightlight = Asset_Handler.getTextureFromFilePath(TEXTURES_FOLDER_NAME + HighlightName + ".png");
                this.buttons[groupIndex][ButtonIndex].ButtonHightlight.Tag = HighlightName;
            }            

        }
    }
}
