/*
 * Wraps a base menu and an optional overlay menu, turns the button behaviours they report into
 * actions, and keeps a store of lists, variables and cycle-graphic names that every menu can read
 * and write. Update takes this call's behaviours from the overlay when one is open and from the
 * base menu otherwise, then passes each one to updateMenu. Depending on the behaviour, updateMenu
 * switches menus, sets the caller's game state through a ref parameter, saves settings, or copies
 * a value from the active menu into the shared store. When a behaviour opens an overlay, the
 * behaviours after it wait in buttonQueue and run when a later behaviour closes the overlay. Most
 * remaining public methods forward to one of the two menus. StaticInit must run before any list
 * method is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Diagnostics;
using System.Globalization;

namespace JaltaTro
{
    /// <summary>
    /// Each instance holds its own pair of menus, its queue, and its level and player values. The
    /// lists, variables, pending new-menu settings and cycle-graphic names are static, so every
    /// instance shares them and they survive menu changes and the creation of new instances.
    /// </summary>
    public class Menu_Manager
    {

        /// <summary>
        /// The base menu. GOTO_MENU replaces it, and GAME_START and GAME_TUTORIAL set it to null.
        /// After that, methods that call it directly, such as Draw, getMenuName and LoadSettings,
        /// throw a NullReferenceException until a new Menu_Manager is made.
        /// </summary>
        private Menu_System Menu;
        private Menu_System Menu1; //This is an overlay menu for popup messages

        private IList<Button_Behaviour> buttonQueue; //This is a Buffer to allow more than 1 thing to happen when a menu is clicked

        /// <summary>
        /// Level chosen by a SET_LEVEL behaviour. It starts at 0, GAME_START and resetLevelID set
        /// it back to 0, and getLevelID reads it.
        /// </summary>
        private int LevelIndex;

        /// <summary>
        /// Receives the name a SET_PLAYER behaviour reads from the active menu; the constructor
        /// starts it at null.
        /// </summary>
        private string playerName;

        //This is a collection of lists that are used by the menu
        private static int SringList1MaxCount;
        /// <summary>
        /// These lists stay null until StaticInit creates them, so any list method called earlier
        /// throws. Each max count starts at 0, so every Add2 method refuses values until the
        /// matching set...MaxCount call raises the cap.
        /// </summary>
        private static IList<String> SringList1;
        private static int SringList2MaxCount;
        private static IList<String> SringList2;
        private static int FloatListMaxCount;
        private static IList<float> FloatList;
        private static int IntList1MaxCount;
        private static IList<int> IntList1;
        private static int IntList2MaxCount;
        private static IList<int> IntList2;


        //This is a collection of variables that are used by the menu
        private static int IntVar1;
        //The button group and index of the button that last set IntVar1
        private static int IntVar1currButtonGroupIndex;
        private static int IntVar1currButtonIndex;
        private static int IntVar2;
        private static float FloatVar1;
        private static float FloatVar2;

        private static bool BoolVar1;
        private static bool BoolVar2;

        private static String StringVar1;
        private static String StringVar2;
        private static String StringVar3;
        private static String StringVar4;
        //------------------------------------


        //This is a flag set by other combinations
        public static String LastMenuBeforeLoad;
        //--------------------------------------

        //This section contains the list functions that are exposed to all menus.
        #region List_Functions

        public static void setSringList1MaxCount(int value)
        {
            // The cap is stored before trimming, so the next Add2StringList1 already sees it. Of
            // the five cap setters, this is the one that also trims; the others leave extra
            // entries in place and only block new adds.
            SringList1MaxCount = value;

            //If the current count of StringList1 is larger than the value specified this will remove entries from the list.
            if (SringList1.Count > value)
            {
                
                // Walks down from the last index, so each RemoveAt leaves the lower indices where
                // they are. Example: five entries and a value of 3 give I = 4 and then I = 3,
                // leaving indices 0 to 2. A negative value ends at I = 0 through the second test,
                // which empties the list.
                for (int I = SringList1.Count - 1; I >= value && I >= 0; I--)
                {

                    SringList1.RemoveAt(I);

                }//end For

            }//end if

        }//end setSringList1MaxCount

        /// <summary>
        /// Adds only while Count is below the cap; a value offered at the cap is dropped with no
        /// sign to the caller. Example: with a cap of 2 and entries A and B, a third add does
        /// nothing.
        /// </summary>
        public static void Add2StringList1(String value)
        {
            if (SringList1.Count < SringList1MaxCount)
            {
                SringList1.Add(value);
            }//end if

        }//end Add2StringList1

        /// <summary>
        /// Removes by position, and later entries shift down by one. An index outside 0 to Count -
        /// 1 makes the list throw ArgumentOutOfRangeException.
        /// </summary>
        public static void RemoveFromString1List(int Index)
        {
            SringList1.RemoveAt(Index);
        }//end RemoveFromString1List

        /// <summary>
        /// Pops the newest entry, the one Add2StringList1 appended last; an empty list is left
        /// alone. The REMOVEFROMSTRINGLIST1 behaviour uses this form.
        /// </summary>
        public static void RemoveFromString1List()
        {
            if (SringList1.Count > 0)
            {
                SringList1.RemoveAt(SringList1.Count - 1);
            }//end if
        }

        /// <summary>
        /// Replaces an existing entry without checking the cap. The index must already exist,
        /// because the indexer does not grow the list.
        /// </summary>
        public static void OverWriteStringList1At(int Index, String Value)
        {
            SringList1[Index] = Value;
        }
        
        /// <summary>
        /// Swaps in a new empty list instead of clearing the old one. A reference obtained earlier
        /// from getSringList1 keeps the old entries and does not see later adds. The cap stays as
        /// it was.
        /// </summary>
        public static void clearStringList1()
        {
            SringList1 = new List<String>();
        }

        /// <summary>
        /// Returns the live list object, not a copy. Callers see later changes, and any Add or
        /// Remove they make on it bypasses the cap check.
        /// </summary>
        public static IList<String> getSringList1()
        {
            return SringList1;
        }//end getStringList1

        /// <summary>
        /// The index must lie within the list; there is no bounds check here.
        /// </summary>
        public static String getStringFromList1(int index)
        {
            return SringList1[index];
        }//end getStringFromList1

        /// <summary>
        /// Stores the cap only. Unlike setSringList1MaxCount, it keeps entries beyond a lowered
        /// cap; Add2StringList2 then refuses values until removals bring Count below the cap.
        /// </summary>
        public static void setSringList2MaxCount(int value)
        {

            SringList2MaxCount = value;

        }//end setSringList2MaxCount

        /// <summary>
        /// Same cap rule as Add2StringList1: a value is appended only while Count is under
        /// SringList2MaxCount, and otherwise it is discarded.
        /// </summary>
        public static void Add2StringList2(String value)
        {
            if (SringList2.Count < SringList2MaxCount)
            {

                SringList2.Add(value);

            }//end if

        }//end Add2StringList2

        /// <summary>
        /// Removes at Index and shifts later entries down one place; an out-of-range index throws.
        /// </summary>
        public static void RemoveFromStringList2AT(int Index)
        {
            SringList2.RemoveAt(Index);
        }//end RemoveFromStringList2AT

        /// <summary>
        /// Removes the last entry. On an empty list it does nothing. The same applies to the other
        /// parameterless Remove methods below.
        /// </summary>
        public static void RemoveFromString2List()
        {
          
                if (SringList2.Count > 0)
                {
                    SringList2.RemoveAt(SringList2.Count - 1);
                }//end if
            
        }//end RemoveFromString2List

        /// <summary>
        /// Empties the existing list in place, so references returned earlier by getStringList2 see
        /// the empty list. clearStringList1 differs because it swaps in a new list.
        /// </summary>
        public static void clearStringList2()
        {
            SringList2.Clear();
        }//end clearStringList2

        /// <summary>
        /// Returns the list object itself, so changes made through it are changes to the shared
        /// store.
        /// </summary>
        public static IList<String> getStringList2()
        {
            return SringList2;
        }//end getStringList2

        /// <summary>
        /// Overwrites an existing slot only; it cannot append past the last entry.
        /// </summary>
        public static void OverWriteStringList2At(int Index, String Value)
        {
            SringList2[Index] = Value;
        }

        /// <summary>
        /// Stores the cap without trimming FloatList, so entries beyond a lowered cap stay until
        /// removed.
        /// </summary>
        public static void setFloatListMaxCount(int value)
        {

            FloatListMaxCount = value;

        }//end setFloatListMaxCount

        /// <summary>
        /// The ADD2FLOATLIST behaviour calls this with the active menu's value; values arriving at
        /// the cap are dropped.
        /// </summary>
        public static void Add2FloatList(float value)
        {
            if (FloatList.Count < FloatListMaxCount)
            {

                FloatList.Add(value);

            }//end if

        }//end Add2FloatList

        public static void RemoveFromFloatListAT(int Index)
        {
            FloatList.RemoveAt(Index);
        }//end RemoveFromFloatListAT

        /// <summary>
        /// Pops the last float and does nothing when the list is empty. REMOVEFROMFLOATLIST calls
        /// it.
        /// </summary>
        public static void RemoveFromFloatList()
        {
            
                if (FloatList.Count > 0)
                {
                    FloatList.RemoveAt(FloatList.Count - 1);
                }//end if
            

        }//end RemoveFromFloatList

        public static void OverWriteFloatListAt(int Index, float Value)
        {
            FloatList[Index] = Value;
        }

        /// <summary>
        /// Stores the cap without trimming IntList1.
        /// </summary>
        public static void setIntList1MaxCount(int value)
        {

            IntList1MaxCount = value;

        }//end setIntList1MaxCount

        /// <summary>
        /// ADD2INTLIST1 calls this; at the cap the value is discarded.
        /// </summary>
        public static void Add2IntList1(int value)
        {
            if (IntList1.Count < IntList1MaxCount)
            {

                IntList1.Add(value);

            }//end if

        }//end Add2IntList1

        public static void RemoveFromIntList1AT(int Index)
        {
            IntList1.RemoveAt(Index);
        }//end RemoveFromIntList1AT

        /// <summary>
        /// Pops the last int and ignores an empty list; REMOVEFROMINTLIST1 calls it.
        /// </summary>
        public static void RemoveFromIntList1()
        {
                if (IntList1.Count > 0)
                {
                    IntList1.RemoveAt(IntList1.Count - 1);
                }//end if
        }//end RemoveFromIntList1

        /// <summary>
        /// Clears in place, keeping the same list object and the same cap.
        /// </summary>
        public static void clearIntList1()
        {
           IntList1.Clear();
        }

        /// <summary>
        /// An instance method, though it touches only static state, so calling it needs a
        /// Menu_Manager.
        /// </summary>
        public void OverWriteIntList1At(int Index, int Value)
        {
            IntList1[Index] = Value;
        }

        public static int getIntFromList1(int index)
        {
            return IntList1[index];
        }//end getIntFromList1

        /// <summary>
        /// Stores the cap without trimming IntList2.
        /// </summary>
        public static void setIntList2MaxCount(int value)
        {

            IntList2MaxCount = value;

        }//end setIntList2MaxCount

        /// <summary>
        /// An instance method working on static state. updateMenu calls it for ADD2INTLIST2, and,
        /// like the other adds, it drops values once Count reaches IntList2MaxCount.
        /// </summary>
        public void Add2IntList2(int value)
        {
            if (IntList2.Count < IntList2MaxCount)
            {

                IntList2.Add(value);

            }//end if

        }//end Add2IntList2

        public void RemoveFromIntList2AT(int Index)
        {
            IntList2.RemoveAt(Index);
        }//end RemoveFromIntList2AT

        /// <summary>
        /// Pops the last entry and leaves an empty list alone; REMOVEFROMINTLIST2 calls it.
        /// </summary>
        public void RemoveFromIntList2()
        {
           
                if (IntList2.Count > 0)
                {
                    IntList2.RemoveAt(IntList2.Count - 1);
                }//end if
            
        }//end RemoveFromIntList2

        public void OverWriteIntList2At(int Index, int Value)
        {
            IntList2[Index] = Value;
        }

        #endregion List_Functions
        //------------------------------------------------------------------------------------

        //This section contains the Set and Get for the Basic Variable Types
         //--------------------------------------

         #region SetAndGetFunctions
        public static void setIntVar1(int value)
        {
            IntVar1 = value;
        }

        public static int getIntVar1()
        {
            return IntVar1;
        }

        /// <summary>
        /// SETINTVAR1 calls this with the active menu's current group index, and ToggleYMarkIntVar1
        /// later uses the stored value to find the button again.
        /// </summary>
        public static void setIntVar1currButtonGroupIndex(int value)
        {
            IntVar1currButtonGroupIndex = value;
        }

        public static int getIntVar1currButtonGroupIndex()
        {
            return IntVar1currButtonGroupIndex;
        }

        public static void setIntVar1currButtonIndex(int value)
        {
            IntVar1currButtonIndex = value;
        }

        public static int getIntVar1currButtonIndex()
        {
            return IntVar1currButtonIndex;
        }

        public static void setIntVar2(int value)
        {
            IntVar2 = value;
        }

        public static int getIntVar2()
        {
            return IntVar2;
        }

        public static void setFloatVar1(float value)
        {
            FloatVar1 = value;
        }

        public static void setFloatVar2(float value)
        {
            FloatVar2 = value;
        }

        public static void setBoolVar1(bool value)
        {
            BoolVar1 = value;
        }

        public static bool getBoolVar1()
        {
            return BoolVar1;
        }
    
        public static void setBoolVar2(bool value)
        {
            BoolVar2 = value;
        }

        public static bool getBoolVar2()
        {
            return BoolVar2;
        }
       
        public static void setStringVar1(String value)
        {
            StringVar1 = value;
        }

        /// <summary>
        /// The getter names differ from the setters: setStringVar1 pairs with getString1, and the
        /// same pattern holds through getString4.
        /// </summary>
        public static String getString1()
        {
            return StringVar1;
        }

        public static void setStringVar2(String value)
        {
            StringVar2 = value;
        }

        public static String getString2()
        {
            return StringVar2;
        }

        public static void setStringVar3(String value)
        {
            StringVar3 = value;
        }

        public static String getString3()
        {
            return StringVar3;
        }

        public static void setStringVar4(String value)
        {
            StringVar4 = value;
        }

        public static String getString4()
        {
            return StringVar4;
        }

        /// <summary>
        /// Returns the name last recorded for a cycle-graphic key. A key that no menu has
        /// registered makes the dictionary throw KeyNotFoundException, and saveSettings depends on
        /// RES, YESNO_FULLSCREEN and YESNO_BLOOM being present.
        /// </summary>
        public static String getlastCycleGraphicName(String key)
        {
            return lastCycleGraphicName[key];
        }

        /// <summary>
        /// The indexer adds a missing key and overwrites an existing one, so this works for new
        /// keys too. It changes only the stored name; LoadSettings pairs it with Menu.setGraphics
        /// to change what the menu holds as well.
        /// </summary>
        public static void setLastCycleGraphicName(String key, String value)
        {
            lastCycleGraphicName[key] = value;

        }
        #endregion SetAndGetFunctions
        
        //-------------------------------------------------------------------------------
        //This flag determines if the new menu should have a new graphic set for it
        static bool NewMenuSetGraphic = false;
        /// <summary>
        /// Settings that wait for the next NEW_MENU. SET_GRAPHIC_NEWMENU and SET_TEXTBOX_NEWMENU
        /// fill them and raise the two flags, and NEW_MENU applies them to the new overlay and then
        /// lowers both flags. Until such a button runs, the index is -1 and the strings are empty;
        /// the flags alone decide whether the values are used.
        /// </summary>
        static bool NewGameSetTextBox = false;
        static int NewMenuSetGraphic_Index = -1;
        static String NewMenuSetGraphic_Texture = "";
        static String NewMenuSetTextBox_Text = "";
        static String NewMenuSetTextBox_ID = "";

        //This function is the static initializer for the menu system
        public static void StaticInit(GraphicsDevice DEVICE, ContentManager CONTENT, Matrix GlobalTrans)
        {

            // Creates fresh empty lists. Calling StaticInit again drops all list contents, but the
            // caps, the variables and lastCycleGraphicName keep their values because nothing here
            // resets them.
            SringList1 = new List<String>();
            FloatList = new List<float>();
            SringList2 = new List<String>();
            IntList1 = new List<int>();
            IntList2 = new List<int>();

            // Clears any pending new-menu graphic or text box, so none is applied to the first
            // overlay opened after init.
            NewMenuSetGraphic = false;
            NewGameSetTextBox = false;

            // Passes the device, the content manager and the 2D transform on to Menu_System's own
            // static setup.
            Menu_System.StaticInit(DEVICE, CONTENT, GlobalTrans);
            
        }//end staticinit

        /// <summary>
        /// Replaces the 2D transform that Menu_System uses, passing the caller's matrix by
        /// reference.
        /// </summary>
        public static void setGlobal2DTransform(ref Matrix GlobalTrans)
        {
            Menu_System.setGlobal2DTransformation(ref GlobalTrans);
        }

        /// <summary>
        /// Maps each cycle-graphic key to the name last chosen for it. The field initializer builds
        /// it, so it exists before StaticInit and StaticInit does not clear it. It keeps choices as
        /// menus and Menu_Manager instances come and go, which lets saveSettings read values chosen
        /// while another menu was shown.
        /// </summary>
        private static Dictionary<String , String > lastCycleGraphicName = new Dictionary<string, string>();

        /// <summary>
        /// Builds the base menu from the given script name and registers that menu's cycle-graphic
        /// keys. A key already present keeps its stored name, so an earlier choice wins over the
        /// new menu's starting name. The overlay starts null and the queue starts empty.
        /// </summary>
        public Menu_Manager(String MenuFileName)
        {

            Menu = new Menu_System(MenuFileName);

            for (int I = Menu.getNumberCycleGraphics(), L = 0; L < I; L++)
            {
                if (!lastCycleGraphicName.Keys.Contains(Menu.getCycleGraphicKey(L)))
                {
                    lastCycleGraphicName.Add(Menu.getCycleGraphicKey(L), Menu.getCycleGraphicName(L));
                }
            }

            this.playerName = null;
            this.LevelIndex = 0;

            buttonQueue = new List<Button_Behaviour>();

        }//end constructor

        /// <summary>
        /// Gets this call's behaviours from the overlay when one is open and from the base menu
        /// otherwise, and returns a string to the caller. The result is the text NULL when no
        /// behaviour produced a value. Otherwise it is the last non-null value from updateMenu
        /// (EXIT, initializeGraphics, a menu number or a script name), CloseMenu, or a value
        /// followed by _CloseMenu. gameStates is passed by ref so GAME_START, GAME_TUTORIAL and
        /// GAME_LEVEL can change the caller's state.
        /// </summary>
        public String Update(ref GameStates gameStates)
        {
            String exitValue = "NULL";
            IList<Button_Behaviour> Returnvalue = new List<Button_Behaviour>();

            if (Menu1 == null)
            {
               Returnvalue = Menu.Update(); 
            }
            else
            {
                Returnvalue = Menu1.Update();
            }


            // Behaviours run in the order the menu gives them, so one click can store a value and
            // then change menus.
            for (int K = 0; K < Returnvalue.Count; K++)
            {
                String value = null;

                // This runs before the NEW_MENU and CLOSEMENU checks below, so by the time the
                // queue is handled the overlay has already been opened or dropped.
                value = updateMenu(Returnvalue[K],ref gameStates);

                if (value != null)
                {
                    // A later non-null value replaces an earlier one; only the last one is
                    // returned.
                    exitValue = value;
                }

                // updateMenu has already opened the overlay, and the rest of this button's
                // behaviours wait. Example: for SETINTVAR1, NEW_MENU, SET_LEVEL, SETINTVAR1 runs,
                // the overlay opens and its script name becomes the result, and SET_LEVEL waits in
                // the queue until a CLOSEMENU.
                if (Returnvalue[K] == Button_Behaviour.NEW_MENU)
                {
                    //Since a menu is opening place the remaining Behaviours into the buttonQueue and 
                    //break this loop
   
                    for (int I = K + 1; I < Returnvalue.Count; I++)
                    {

                            // Entries accumulate: a second NEW_MENU raised from inside an overlay
                            // appends to what is already waiting, and all of it runs at the next
                            // CLOSEMENU.
                            buttonQueue.Add(Returnvalue[I]);

                    }//end for

                    // Behaviours after NEW_MENU do not run in this call. They run only from the
                    // queue, when a later CLOSEMENU empties it.
                    break;
                }//end if
                else if (Returnvalue[K] == Button_Behaviour.CLOSEMENU)
                {
                    // updateMenu has already set Menu1 to null, so the queued behaviours below act
                    // on the base menu, not on the overlay they came from. Behaviours after
                    // CLOSEMENU in this same list also keep running in the outer loop against the
                    // base menu. CloseMenu replaces any value set earlier in this call.
                    exitValue = "CloseMenu";

                    //Process the remaining buttons
                    for (int I = 0; I < buttonQueue.Count; I++)
                    {

                        // Example: a queued GOTO_MENU returns a menu number, so the call returns
                        // that number followed by _CloseMenu. Queued behaviours that return null
                        // leave CloseMenu unchanged, and the last non-null queued value wins.
                        value = updateMenu(buttonQueue[I],ref gameStates);
                        if (value != null)
                        {
                            exitValue = value + "_CloseMenu";
                        }
                    }//end for

                    //clear the buffer because the menu is going to close
                    buttonQueue.Clear();

                }//end if

            }//end for

            // Returns the text NULL, never a null reference, so callers compare strings.
            return exitValue;

        }//end Update

        /// <summary>
        /// Carries out one behaviour. It returns a string only when the caller has to act: EXIT,
        /// initializeGraphics, a menu number for GOTO_MENU and a script name for NEW_MENU; every
        /// other case returns null. Most cases read from the overlay when it is open and from the
        /// base menu otherwise.
        /// </summary>
        private String updateMenu(Button_Behaviour BB,ref GameStates gameStates)
        {
            String value = null;

            switch (BB)
            {
                case Button_Behaviour.GAME_EXIT:

                    value = "EXIT";

                    break;

               
                // The base menu's current slider chooses the branch by its ID, and an ID that
                // matches none of the four does nothing. With no overlay open, the slider is
                // stepped and its new value goes to the sound handler or to the player hue. With
                // an overlay open, only the overlay's current slider is stepped and nothing else
                // changes.
                case Button_Behaviour.SET_SLIDERUP:
                    {

                        int SliderID = Menu.getSliderID();
                        String ID = Menu.getSliderIDString(SliderID);

                        // IDs are compared as exact, case-sensitive strings against what
                        // getSliderIDString returns.
                        if (ID == "BGVOLUME")
                        {
                            if (Menu1 == null)
                            {
                                //This Slider will give you the volume for the Background Sounds
                                float B = Menu.incrementSlider(SliderID);
                                Sound_Handler.setBackgroundVolume(B);
                            }
                            else
                            {
                                Menu1.incrementSlider(Menu1.getSliderID());
                            }


                        }
                        else if(ID == "FXVOLUME")
                        {
                            if (Menu1 == null)
                            {
                                //This slider will give you the volume for the FX sounds
                                float B = Menu.incrementSlider(SliderID);
                                Sound_Handler.setFXVolume(B);
                            }
                            else
                            {
                                Menu1.incrementSlider(Menu1.getSliderID());
                            }

                        }
                        else if(ID == "HUEPICKER")
                        {
                            if (Menu1 == null)
                            {
                                //This slider will give you the hue for the player
                                float B = Menu.incrementSlider(SliderID);

                                // The hue value goes back to the base menu itself rather than to
                                // the sound handler.
                                Menu.setVPplayerHue(B);
                            }
                            else
                            {
                                Menu1.incrementSlider(Menu1.getSliderID());
                            }
                        }
                        else if (ID == "AMBVOLUME")
                        {
                            if (Menu1 == null)
                            {
                                //This Slider will give you the volume for the Ambient Sounds
                                float B = Menu.incrementSlider(SliderID);
                                Sound_Handler.setAMBVolume(B);
                            }
                            else
                            {
                                Menu1.incrementSlider(Menu1.getSliderID());
                            }
                        }

                    }

                    break;

                case Button_Behaviour.SET_SLIDERDOWN:
                    {

                        // As with SET_SLIDERUP, the ID comes from the base menu's current slider,
                        // and only the base-menu branches pass the new value on; the overlay
                        // branches just move the overlay's slider.
                        int SliderID = Menu.getSliderID();
                        String ID = Menu.getSliderIDString(SliderID);

                        //Check if we are changing the background sound levels
                        if (ID == "BGVOLUME") //This ID represents the sliders for the Background Music
                        {
                            if (Menu1 == null)
                            {
                                //This Slider will give you the volume for the Background Sounds
                                float B = Menu.decrementSlider(SliderID);

                                Sound_Handler.setBackgroundVolume(B);
                            }
                            else
                            {
                                Menu1.decrementSlider(Menu1.getSliderID());
                            }
                        }
                        else if (ID == "FXVOLUME")
                        {
                            if (Menu1 == null)
                            {
                                //This slider will give you the volume for the FX sounds
                                float B = Menu.decrementSlider(SliderID);

                                Sound_Handler.setFXVolume(B);
                            }
                            else
                            {
                                Menu1.decrementSlider(Menu1.getSliderID());
                            }
                        }
                        else if (ID == "HUEPICKER")
                        {
                            if (Menu1 == null)
                            {
                                //This slider will give you the hue for the player
                                float B = Menu.decrementSlider(SliderID);

                                Menu.setVPplayerHue(B);
                            }
                            else
                            {
                                Menu1.decrementSlider(Menu1.getSliderID());
                            }

                        }
                        else if (ID == "AMBVOLUME")
                        {
                            if (Menu1 == null)
                            {
                                //This Slider will give you the volume for the Ambient Sounds
                                float B = Menu.decrementSlider(SliderID);

                                Sound_Handler.setAMBVolume(B);
                            }
                            else
                            {
                                Menu1.decrementSlider(Menu1.getSliderID());
                            }
                        }

                    }

                    break;

                // Copies the current choices into Graphics_Settings and writes them out, then
                // returns initializeGraphics, which Update passes on to its caller.
                case Button_Behaviour.SAVE_SETTINGS:
                    {
                        saveSettings();

                        value = "initializeGraphics";

                    }

                    break;

                case Button_Behaviour.GAME_START: //This button will start the loading of a level
                    {

                        //Reset the LevelIndex
                        LevelIndex = 0;

                        Sound_Handler.stopALLBackgroundSounds();
                        // Order matters here: getMenuName reads Menu, so it has to run before Menu
                        // is set to null. After this case both menus are null, so only behaviours
                        // that do not touch the menus can follow GAME_START in the same button's
                        // list.
                        LastMenuBeforeLoad = getMenuName();
                        //Give the menu a Null assignment so that the Garbage Collector cleans up
                        Menu = null;
                        Menu1 = null;

                        //set the new gameState to Loading
                        gameStates = GameStates.LEVELLOAD;
                      

                    }
                    break;

                case Button_Behaviour.GAME_TUTORIAL: //This behaviour will jump into the tutorial loader
                    {

                        // Works like GAME_START, but LevelIndex and LastMenuBeforeLoad keep their
                        // values.
                        Sound_Handler.stopALLBackgroundSounds();
                        //Give the menu a Null assignment so that the Garbage Collector cleans up
                        Menu = null; 
                        Menu1 = null;

                        //set the new gameState to Loading
                        gameStates = GameStates.TUTORIAL_LEVELLOAD;


                    }
                    break;

                // Only the state changes. Both menus and LevelIndex stay, so a level set by an
                // earlier SET_LEVEL is still available through getLevelID.
                case Button_Behaviour.GAME_LEVEL:
                    {

                        //set the new gameState to Loading
                        gameStates = GameStates.LEVELLOAD;

                    }
                    break;

                case Button_Behaviour.SET_LEVEL:
                    {
                        // The level comes from the active menu, and LevelIndex keeps it until
                        // GAME_START or resetLevelID sets it back to 0.
                        if (Menu1 == null)
                        {
                            LevelIndex = Menu.getLevelID();

                        }
                        else
                        {
                            LevelIndex = Menu1.getLevelID();
                        }


                    }

                    break;

                case Button_Behaviour.SET_PLAYER:
                    {

                        if (Menu1 == null)
                        {
                            playerName = Menu.getPlayerName();
                        }
                        else
                        {
                            playerName = Menu1.getPlayerName();
                        }


                    }

                    break;

                case Button_Behaviour.GOTO_MENU:
                    {
                        if (Menu1 == null)
                        {

                            // getMenuNumber gives the name used to build the new base menu, and
                            // the same value is returned up through Update. Overwriting the field
                            // drops the old base menu object.
                            value = Menu.getMenuNumber();
                            Menu = new Menu_System(value);


                            // Keys already in lastCycleGraphicName keep their stored value.
                            // setLastCycleGraphic then overwrites them with the new menu's current
                            // names. The overlay branch clears Menu1 first, so setLastCycleGraphic
                            // reads from the new menu there too.
                            for (int I = Menu.getNumberCycleGraphics(), L = 0; L < I; L++)
                            {
                                if (!lastCycleGraphicName.Keys.Contains(Menu.getCycleGraphicKey(L)))
                                {
                                    lastCycleGraphicName.Add(Menu.getCycleGraphicKey(L), Menu.getCycleGraphicName(L));
                                }

                                //set the lastgraphic values for the new Menu
                                setLastCycleGraphic(L);
                            }

                        }
                        else
                        {
                            //This would be a special case to handle communication between active menus
                            value = Menu1.getMenuNumber();
                            // With an overlay open, the overlay's target becomes the new base menu
                            // and the overlay is closed. The queue is left alone, so behaviours
                            // waiting for a CLOSEMENU keep waiting.
                            Menu = new Menu_System(value);
                            Menu1 = null;

                            for (int I = Menu.getNumberCycleGraphics(), L = 0; L < I; L++)
                            {
                                if (!lastCycleGraphicName.Keys.Contains(Menu.getCycleGraphicKey(L)))
                                {
                                    lastCycleGraphicName.Add(Menu.getCycleGraphicKey(L), Menu.getCycleGraphicName(L));
                                }

                                setLastCycleGraphic(L);

                            }
                        }

                        Menu1 = null;

                    }
                    break;

                case Button_Behaviour.NEW_MENU:
                    {

                       
                        // A new overlay takes its target from the current overlay when one is
                        // open, replacing it, and from the base menu otherwise. The base menu
                        // stays underneath, and Draw keeps drawing it.
                        if (Menu1 != null)
                        {
                            Menu1 = new Menu_System(Menu1.getMenuNumber()); //This line replace Menu with Menu1
                        }
                        else
                        {
                            Menu1 = new Menu_System(Menu.getMenuNumber()); //This line replace Menu with Menu1
                        }

                        // Menu1 is set by this point, so setLastCycleGraphic reads the overlay.
                        // Unlike in the constructor, every key of the overlay takes the overlay's
                        // starting name, even when an older choice was stored.
                        for (int I = 0; I < Menu1.getNumberCycleGraphics(); I++)
                        {

                            setLastCycleGraphic(I);

                        }//end for

                        // Applies what SET_GRAPHIC_NEWMENU and SET_TEXTBOX_NEWMENU stored. Those
                        // behaviours must come before NEW_MENU in the same list, because anything
                        // after NEW_MENU is queued. Example: SET_TEXTBOX_NEWMENU followed by
                        // NEW_MENU sets the overlay's text box. NEW_MENU followed by
                        // SET_TEXTBOX_NEWMENU leaves it unchanged, and the text then waits for the
                        // overlay after that.
                        if (NewMenuSetGraphic)
                        {
                            Menu1.setGraphicImage(NewMenuSetGraphic_Index, NewMenuSetGraphic_Texture);
                        }

                        if (NewGameSetTextBox)
                        {
                            Menu1.setTextBoxTextByID(NewMenuSetTextBox_ID, NewMenuSetTextBox_Text);
                        }

                        // Both flags drop even if they were already false, so each pending setting
                        // is used by one overlay only.
                        NewMenuSetGraphic = false;
                        NewGameSetTextBox = false;


                        // The overlay's script name is returned to Update.
                        value = Menu1.getCurrentMenuScript();

                    }

                    break;

                case Button_Behaviour.CLOSEMENU: //This behaviour will close an existing overlay Menu
                    {

                        // Only drops the overlay; Update supplies the CloseMenu result and runs
                        // the queue.
                        Menu1 = null;


                    }
                    break;

                // Each ADD2 case reads the value the clicked button carries from the active menu
                // and passes it to the capped Add2 method, so at the cap the click has no effect.
                case Button_Behaviour.ADD2STRINGLIST1:
                    {

                        if (Menu1 != null)
                        {
                            Add2StringList1(Menu1.getAdd2StringList1Value());

                        }
                        else
                        {
                            Add2StringList1(Menu.getAdd2StringList1Value());
                        }

                    }
                    break;

                case Button_Behaviour.ADD2STRINGLIST2:
                    {

                        if (Menu1 != null)
                        {
                            Add2StringList2(Menu1.getAdd2StringList2Value());

                        }
                        else
                        {
                            Add2StringList2(Menu.getAdd2StringList2Value());
                        }

                    }
                    break;

                case Button_Behaviour.ADD2FLOATLIST:
                    {

                        if (Menu1 != null)
                        {
                            Add2FloatList(Menu1.getAdd2FloatListValue());

                        }
                        else
                        {
                            Add2FloatList(Menu.getAdd2FloatListValue());
                        }

                    }

                    break;

                case Button_Behaviour.ADD2INTLIST1:
                    {

                        if (Menu1 != null)
                        {
                            Add2IntList1(Menu1.getAdd2IntList1Value());

                        }
                        else
                        {
                            Add2IntList1(Menu.getAdd2IntList1Value());
                        }

                    }

                    break;

                case Button_Behaviour.ADD2INTLIST2:
                    {

                        if (Menu1 != null)
                        {
                            Add2IntList2(Menu1.getAdd2IntList2Value());

                        }
                        else
                        {
                            Add2IntList2(Menu.getAdd2IntList2Value());
                        }

                    }

                    break;

                // Each REMOVE case pops the last entry of its list and ignores an empty one; no
                // value is taken from the menu.
                case Button_Behaviour.REMOVEFROMSTRINGLIST1:
                    {

                        RemoveFromString1List();


                    }
                    break;

                case Button_Behaviour.REMOVEFROMSTRINGLIST2:
                    {

                        RemoveFromString2List();

                    }
                    break;

                case Button_Behaviour.REMOVEFROMINTLIST1:
                    {

                        RemoveFromIntList1();

                    }
                    break;

                case Button_Behaviour.REMOVEFROMINTLIST2:
                    {

                        RemoveFromIntList2();

                    }
                    break;

                case Button_Behaviour.REMOVEFROMFLOATLIST:
                    {

                        RemoveFromFloatList();

                    }
                    break;


                case Button_Behaviour.SETINTVAR1:
                    {

                        // The button that sets IntVar1 is remembered, and the Y mark, while
                        // shown, moves to it.
                        if (Menu1 != null)
                        {
                            // The value, group and button all come from the same menu, so the
                            // stored indices point into that menu. ToggleYMarkIntVar1 applies them
                            // to whichever menu is active when it runs.
                            setIntVar1(Menu1.getSetIntVar1Value());
                            setIntVar1currButtonGroupIndex(Menu1.getCurrentButtonGroupIndex());
                            setIntVar1currButtonIndex(Menu1.getCurrentButtonIndex());
                            if (Menu1.isYMarkShown())
                            {
                                ToggleYMarkIntVar1(true);
                            }
                        }
                        else
                        {
                            setIntVar1(Menu.getSetIntVar1Value());
                            setIntVar1currButtonGroupIndex(Menu.getCurrentButtonGroupIndex());
                            setIntVar1currButtonIndex(Menu.getCurrentButtonIndex());
                            if (Menu.isYMarkShown())
                            {
                                ToggleYMarkIntVar1(true);
                            }
                        }

                    }

                    break;

                // The remaining SET cases copy the active menu's value for the clicked button into
                // the matching static variable, replacing the old value.
                case Button_Behaviour.SETINTVAR2:
                    {

                        if (Menu1 != null)
                        {
                            setIntVar2(Menu1.getSetIntVar2Value());
                        }
                        else
                        {
                            setIntVar2(Menu.getSetIntVar2Value());
                        }

                    }

                    break;

                case Button_Behaviour.SETFLOATVAR1:
                    {

                        if (Menu1 != null)
                        {
                            setFloatVar1(Menu1.getSetFloatVar1Value());
                        }
                        else
                        {
                            setFloatVar1(Menu.getSetFloatVar1Value());
                        }

                    }

                    break;

                case Button_Behaviour.SETFLOATVAR2:
                    {

                        if (Menu1 != null)
                        {
                            setFloatVar2(Menu1.getSetFloatVar2Value());
                        }
                        else
                        {
                            setFloatVar2(Menu.getSetFloatVar2Value());
                        }

                    }

                    break;

                case Button_Behaviour.SETBOOLVAR1:
                    {

                        if (Menu1 != null)
                        {
                            setBoolVar1(Menu1.getSetBoolVar1Value());
                        }
                        else
                        {
                            setBoolVar1(Menu.getSetBoolVar1Value());
                        }

                    }

                    break;

                case Button_Behaviour.SETBOOLVAR2:
                    {

                        if (Menu1 != null)
                        {
                            setBoolVar2(Menu1.getSetBoolVar2Value());
                        }
                        else
                        {
                            setBoolVar2(Menu.getSetBoolVar2Value());
                        }

                    }

                    break;

                case Button_Behaviour.SETSTRINGVAR1:
                    {

                        if (Menu1 != null)
                        {
                            setStringVar1(Menu1.getSetStringVar1Value());
                        }
                        else
                        {
                            setStringVar1(Menu.getSetStringVar1Value());
                        }

                    }

                    break;

                case Button_Behaviour.SETSTRINGVAR2:
                    {

                        if (Menu1 != null)
                        {
                            setStringVar2(Menu1.getSetStringVar2Value());
                        }
                        else
                        {
                            setStringVar2(Menu.getSetStringVar2Value());
                        }

                    }

                    break;

                case Button_Behaviour.SETSTRINGVAR3:
                    {

                        if (Menu1 != null)
                        {
                            setStringVar3(Menu1.getSetStringVar3Value());
                        }
                        else
                        {
                            setStringVar3(Menu.getSetStringVar3Value());
                        }

                    }

                    break;

                case Button_Behaviour.SETSTRINGVAR4:
                    {

                        if (Menu1 != null)
                        {
                            setStringVar4(Menu1.getSetStringVar4Value());
                        }
                        else
                        {
                            setStringVar4(Menu.getSetStringVar4Value());
                        }

                    }

                    break;

                case Button_Behaviour.SETSTRINGVAR1_FROMTEXTBOX:
                    {

                        // Two steps: the button names a text box ID, and then the text that text
                        // box holds at the time of the click is stored.
                        if (Menu1 != null)
                        {
                            String ID = Menu1.getButtonSetTextBoxID_forString1();

                            setStringVar1(Menu1.getTextBoxTextByID(ID));
                        }
                        else
                        {
                            String ID = Menu.getButtonSetTextBoxID_forString1();

                            setStringVar1(Menu.getTextBoxTextByID(ID));
                        }

                    }

                    break;

                case Button_Behaviour.SETSTRINGVAR2_FROMTEXTBOX:
                    {

                        if (Menu1 != null)
                        {
                            String ID = Menu1.getButtonSetTextBoxID_forString2();

                            setStringVar2(Menu1.getTextBoxTextByID(ID));
                        }
                        else
                        {
                            String ID = Menu.getButtonSetTextBoxID_forString2();

                            setStringVar2(Menu.getTextBoxTextByID(ID));
                        }

                    }

                    break;

                case Button_Behaviour.SETSTRINGVAR3_FROMTEXTBOX:
                    {

                        if (Menu1 != null)
                        {
                            String ID = Menu1.getButtonSetTextBoxID_forString3();

                            setStringVar3(Menu1.getTextBoxTextByID(ID));
                        }
                        else
                        {
                            String ID = Menu.getButtonSetTextBoxID_forString3();

                            setStringVar3(Menu.getTextBoxTextByID(ID));
                        }

                    }

                    break;

                case Button_Behaviour.SETSTRINGVAR4_FROMTEXTBOX:
                    {

                        if (Menu1 != null)
                        {
                            String ID = Menu1.getButtonSetTextBoxID_forString4();

                            setStringVar4(Menu1.getTextBoxTextByID(ID));
                        }
                        else
                        {
                            String ID = Menu.getButtonSetTextBoxID_forString4();

                            setStringVar4(Menu.getTextBoxTextByID(ID));
                        }

                    }

                    break;

                case Button_Behaviour.SET_GRAPHIC:
                    {

                        // The active menu's parameterless setGraphicImage decides which graphic
                        // changes and which image it takes.
                        if (Menu1 != null)
                        {
                            Menu1.setGraphicImage();
                        }
                        else
                        {
                            Menu.setGraphicImage();
                        }

                    }

                    break;

                case Button_Behaviour.SET_GRAPHIC_NEWMENU:
                    {

                        // Reads the button's values from the base menu even when an overlay is
                        // open, and only stores them; nothing changes until the next NEW_MENU
                        // applies them.
                        NewMenuSetGraphic_Index = Menu.getButtonSetGraphicIndex();
                        NewMenuSetGraphic_Texture = Menu.getButtonSetGraphicName();
                        NewMenuSetGraphic = true;

                    }

                    break;

                case Button_Behaviour.SET_TEXTBOX_NEWMENU:
                    {

                        // Like SET_GRAPHIC_NEWMENU, this reads from the base menu and defers the
                        // change to the next NEW_MENU.
                        NewMenuSetTextBox_Text = Menu.getButtonSetTextBoxText();
                        NewMenuSetTextBox_ID = Menu.getButtonSetTextBoxID();
                        NewGameSetTextBox = true;

                    }

                    break;

                case Button_Behaviour.GRAPHIC_DIRECTORYUP:
                    {

                       // True steps the active menu's listed cycle graphics one way and false
                       // steps them the other way. changeLastCycleGraphic records each new name,
                       // so saveSettings and later menus see it.
                       changeLastCycleGraphic(true);

                    }

                    break;

                case Button_Behaviour.GRAPHIC_DIRECTORYDOWN:
                    {

                        changeLastCycleGraphic(false);

                    }
                    break;

                case Button_Behaviour.GRAPHIC_DIRECTORYSET:
                    {

                        // For each key the active menu lists, setGraphics returns a name, which is
                        // stored as the latest choice for that key.
                        if (Menu1 == null)
                        {
                            IList<string> l = Menu.getLastCycleGraphicIndex();

                            for (int K = 0; K < l.Count; K++)
                            {

                                lastCycleGraphicName[l[K]] = Menu.setGraphics(l[K]);
                            }

                        }
                        else
                        {
                            IList<string> l = Menu1.getLastCycleGraphicIndex();

                            for (int K = 0; K < l.Count; K++)
                            {

                                lastCycleGraphicName[l[K]] = Menu1.setGraphics(l[K]);
                            }

                        }//end if

                    }

                    break;

                case Button_Behaviour.LAUNCH_BROWSER:

                    // Opens the address carried by the clicked button; see launchBrowser.
                    launchBrowser();

                    break;

                case Button_Behaviour.INCREMENT_TEXTBOXASINT:
                    {

                        // The text box arithmetic happens inside Menu_System, on the active menu.
                        if (Menu1 != null)
                        {
                            Menu1.incrementTextBoxTextAsINTFromID();
                        }
                        else
                        {
                            Menu.incrementTextBoxTextAsINTFromID();
                        }

                    }

                    break;

                case Button_Behaviour.DECREMENT_TEXTBOXASINT:
                    {

                        if (Menu1 != null)
                        {
                            Menu1.decrementTextBoxTextAsINTFromID();
                        }
                        else
                        {
                            Menu.decrementTextBoxTextAsINTFromID();
                        }

                    }

                    break;

                case Button_Behaviour.SET_TEXTBOX2MAXVAL:
                    {

                        if (Menu1 != null)
                        {
                            Menu1.setTextBoxText2MaxFromID();
                        }
                        else
                        {
                            Menu.setTextBoxText2MaxFromID();
                        }

                    }
                    break;

                // Behaviours not handled here do nothing and return null.
                default:

                    break;
            }//end switch
            

            return value;

        }//end updateMenu

        /// <summary>
        /// Returns 0 unless a SET_LEVEL has run since the last reset.
        /// </summary>
        public int getLevelID()
        {
            return this.LevelIndex;
        }//end getLevelID

        /// <summary>
        /// Gives callers a reset that GAME_LEVEL does not perform itself, since only GAME_START
        /// resets the index in updateMenu.
        /// </summary>
        public void resetLevelID()
        {
            LevelIndex = 0;
        }//end resetLevelID

        private void launchBrowser()
        {
            String URL;


            // The address comes from the clicked button on the active menu.
            if (Menu1 != null)
            {
                URL = Menu1.getButtonBrowserURL();
            }
            else
            {
                URL = Menu.getButtonBrowserURL();
            }
            



            System.Diagnostics.Process DiagnosticsProcess;
            DiagnosticsProcess = new System.Diagnostics.Process();
            DiagnosticsProcess.StartInfo.FileName = URL;
            // With UseShellExecute set to true, Start hands the address to the operating system
            // shell, which opens it with the registered handler, such as the default browser for a
            // web address. Exceptions from Start are not caught here, so they reach Update's
            // caller.
            DiagnosticsProcess.StartInfo.UseShellExecute = true;
            DiagnosticsProcess.Start();
        }//end launchBrowser






        /// <summary>
        /// Reads the stored cycle-graphic choices rather than the menu's own controls, so it saves
        /// the name last recorded for each key, whichever menu recorded it.
        /// </summary>
        private void saveSettings()
        {
            // Turns the stored resolution text into two numbers. Example: 1280 x 720 becomes 1280
            // 720 after the replace, and the split gives 1280 and 720. Text with no space makes
            // the second index throw, and a part that is not a number makes the parse throw.
            String[] cycleResTemp = getlastCycleGraphicName("RES").Replace(" x ", " ").Split(' ');

            // InvariantCulture keeps the parse the same under every system locale.
            int ScreenWidth = Int32.Parse(cycleResTemp[0], CultureInfo.InvariantCulture);
            int ScreenHeight = Int32.Parse(cycleResTemp[1], CultureInfo.InvariantCulture);

            Graphics_Settings.screenWidth = ScreenWidth;
            Graphics_Settings.screenHeight = ScreenHeight;
            //Check if fullscreen is yes or no

            String fullScreen = getlastCycleGraphicName("YESNO_FULLSCREEN");

            // Uses Contains rather than equality, so any name that includes YES counts as on.
            if (fullScreen.Contains("YES"))
            {
                Graphics_Settings.FullScreen = true;
                
            }
            else
            {
                Graphics_Settings.FullScreen = false;
            }

            //check if bloom is turned on
            fullScreen = getlastCycleGraphicName("YESNO_BLOOM");
            // The fullScreen variable is reused here for the bloom choice.
            if (fullScreen.Contains("YES"))
            {

                Graphics_Settings.Bloom = true;

            }
            else
            {
                Graphics_Settings.Bloom = false;
            }

            //Save th volume settings;

            Graphics_Settings.VolumeBG = Menu.getSliderIDValue("BGVOLUME");
            // Like the background volume just above, these read the base menu's sliders by ID,
            // even when an overlay is open.
            Graphics_Settings.VolumeForeground = Menu.getSliderIDValue("FXVOLUME");
            Graphics_Settings.VolumeAmbient = Menu.getSliderIDValue("AMBVOLUME");
            


            // All fields are set first and then written out in one call.
            Graphics_Settings.saveSettings();

        }//end saveSettings


        /// <summary>
        /// Does the reverse of saveSettings: it writes Graphics_Settings values into the shared
        /// dictionary and into the base menu's cycle graphics and sliders. It calls Menu directly,
        /// so it must run while a base menu exists.
        /// </summary>
        public void LoadSettings()
        {

            // Builds the same text format that saveSettings splits. Example: width 1280 and height
            // 720 give 1280 x 720, which parses back to the same two numbers.
            String res = Graphics_Settings.screenWidth.ToString() + " x " + Graphics_Settings.screenHeight.ToString();

            // Each choice goes to both the dictionary and the menu, so what saveSettings reads
            // matches what the menu holds.
            setLastCycleGraphicName("RES", res);
            Menu.setGraphics("RES",res);

            if (Graphics_Settings.FullScreen)
            {
                setLastCycleGraphicName("YESNO_FULLSCREEN", "YES");
                Menu.setGraphics("YESNO_FULLSCREEN", "YES");
            }
            else
            {
                setLastCycleGraphicName("YESNO_FULLSCREEN", "NO");
                Menu.setGraphics("YESNO_FULLSCREEN", "NO");
            }

            if (Graphics_Settings.Bloom)
            {
                setLastCycleGraphicName("YESNO_BLOOM", "YES");
                Menu.setGraphics("YESNO_BLOOM", "YES");
            }
            else
            {
                setLastCycleGraphicName("YESNO_BLOOM", "NO");
                Menu.setGraphics("YESNO_BLOOM", "NO");
            }
            

            //Load the sliders for the Volume
            Menu.setSliderIDValue("BGVOLUME", Graphics_Settings.VolumeBG);
            // Like the background slider just above, the saved volumes are set by slider ID on the
            // base menu.
            Menu.setSliderIDValue("FXVOLUME", Graphics_Settings.VolumeForeground);
            Menu.setSliderIDValue("AMBVOLUME", Graphics_Settings.VolumeAmbient);
        }//end LoadSettings

        /// <summary>
        /// Puts the Y mark on, or takes it off, the button of the active menu that last set
        /// IntVar1.
        /// </summary>
        public void ToggleYMarkIntVar1(bool value)
        {
            if (Menu1 != null)
            {
                Menu1.ToggleYmarkButton(IntVar1currButtonGroupIndex, IntVar1currButtonIndex, value);
            }
            else
            {
                Menu.ToggleYmarkButton(IntVar1currButtonGroupIndex, IntVar1currButtonIndex, value);
            }
        }

        /// <summary>
        /// Unlike ToggleYMarkIntVar1, the caller picks the button, and the change goes to the
        /// active menu.
        /// </summary>
        public void setZMark( int buttonGroup, int buttonIndex, bool value)
        {
            if (Menu1 != null)
            {
                Menu1.ToggleZmarkCurrentButton(buttonGroup, buttonIndex, value);
            }
            else
            {
                Menu.ToggleZmarkCurrentButton(buttonGroup,buttonIndex, value);
            }
        }

        /// <summary>
        /// Overwrites the stored name for the key of the cycle graphic at Index on the active menu,
        /// adding the key when it is missing. GOTO_MENU and NEW_MENU call this after switching
        /// menus, so the dictionary matches the new menu's starting names.
        /// </summary>
        private void setLastCycleGraphic(int Index)
        {
            if (Menu1 == null)
            {
                String key = Menu.getCycleGraphicKey(Index);
                lastCycleGraphicName[key] = Menu.getCycleGraphicName(Index);
            }
            else
            {
                String key = Menu1.getCycleGraphicKey(Index);
                lastCycleGraphicName[key] = Menu1.getCycleGraphicName(Index);
            }

        }//end setLastCycleGraphic

        /// <summary>
        /// Asks the active menu directly rather than reading lastCycleGraphicName.
        /// </summary>
        public String getCycleGraphicValue(String key)
        {
            if (Menu1 != null)
            {
                return Menu1.getCycleGraphicValue(key);
            }
            else
            {
                return Menu.getCycleGraphicValue(key);
            }
        }
        
        /// <summary>
        /// For every key the active menu returns, steps that graphic one place in Direction and
        /// stores the name it returns, which keeps the dictionary in step with the menu.
        /// </summary>
        private void changeLastCycleGraphic(bool Direction)
        {
            if (Menu1 == null)
            {
                IList<String> keyList = Menu.getLastCycleGraphicIndex();

                for (int K = 0; K < keyList.Count; K++)
                {
                    //change the lastCycleGraphic values here
                    lastCycleGraphicName[keyList[K]] = Menu.cycleGraphics(Direction, keyList[K]);

                }//end for
            }
            else
            {
                IList<String> keyList = Menu1.getLastCycleGraphicIndex();
                  
                for (int K = 0; K < keyList.Count; K++)
                {
                    //change the lastCycleGraphic values here
                    lastCycleGraphicName[keyList[K]] = Menu1.cycleGraphics(Direction, keyList[K]);

                }//end for
            }

            
            

        }//end changeLastCycleGraphic

        /// <summary>
        /// This function returns the size of the current Cycle graphics. This is used to load the cycle graphics
        /// </summary>
        /// <returns></returns>
        public int getNumberCycleGraphics()
        {
            if (Menu1 == null)
            {
                return Menu.getNumberCycleGraphics();
            }
            else
            {
                return Menu1.getNumberCycleGraphics();
            }
        }//end getNumberCycleGraphics

        /// <summary>
        /// Looks the count up by key instead of for the whole menu; both overloads ask the active
        /// menu.
        /// </summary>
        public int getNumberCycleGraphics(String key)
        {
            if (Menu1 == null)
            {
                return Menu.getNumberCycleGraphics(key);
            }
            else
            {
                return Menu1.getNumberCycleGraphics(key);
            }
        }//end getNumberCycleGraphics

        public int getCurrentCycleGraphic(int index)
        {
            if (Menu1 == null)
            {
                return Menu.getCurrentCycleGraphic(index);

            }
            else
            {
                return Menu1.getCurrentCycleGraphic(index);
            }
        }//end getCurrentCycleGraphic

        /// <summary>
        /// Selects by key rather than by position, again on the active menu.
        /// </summary>
        public int getCurrentCycleGraphic(String key)
        {
            if (Menu1 == null)
            {
                return Menu.getCurrentCycleGraphic(key);

            }
            else
            {
                return Menu1.getCurrentCycleGraphic(key);
            }
        }//end getCurrentCycleGraphic

        /// <summary>
        /// Reads the base menu even when an overlay is open. It throws once GAME_START or
        /// GAME_TUTORIAL has set Menu to null, which is why GAME_START calls it before doing so.
        /// </summary>
        public String getMenuName()
        {
            return Menu.getCurrentMenuScript();
        }//end getMenuName()

        /// <summary>
        /// Returns the text null, not a null reference, when no overlay is open.
        /// </summary>
        public String getMenu1Name()
        {
            if (Menu1 != null)
            {
                return Menu1.getCurrentMenuScript();
            }
            else
            {
                return "null";
            }

        }//end getMenu1Name
        
        /// <summary>
        /// This method and the button methods after it act on the overlay when one is open and on
        /// the base menu otherwise, so while an overlay is shown they do not reach the base menu's
        /// buttons.
        /// </summary>
        public void setCurrentButton(int ButtonGroupIndex, int ButtonIndex)
        {
            if (Menu1 != null)
            {
                Menu1.setCurrentButton(ButtonGroupIndex, ButtonIndex);
            }
            else
            {
                Menu.setCurrentButton(ButtonGroupIndex, ButtonIndex);
            }
        }//end setCurrentButton

        public void disableButton(int buttonGroupIndex, int ButtonIndex)
        {
            if (Menu1 != null)
            {
                Menu1.disableButton(buttonGroupIndex, ButtonIndex);
            }
            else
            {
                Menu.disableButton(buttonGroupIndex, ButtonIndex);
            }
        }

        public void enableButton(int buttonGroupIndex, int ButtonIndex)
        {
            if (Menu1 != null)
            {
                Menu1.enableButton(buttonGroupIndex, ButtonIndex);
            }
            else
            {
                Menu.enableButton(buttonGroupIndex, ButtonIndex);
            }
        }

        /// <summary>
        /// The overloads without indices act on the active menu's current button.
        /// </summary>
        public void disableButton()
        {
            if (Menu1 != null)
            {
                Menu1.disableCurrentButton();
            }
            else
            {
                Menu.disableCurrentButton();
            }
        }

        public void enableButton()
        {
            if (Menu1 != null)
            {
                Menu1.enableCurrentButton();
            }
            else
            {
                Menu.enableCurrentButton();
            }
        }

        public void enableALLButtons()
        {
            if (Menu1 != null)
            {
                Menu1.enableALLButtons();
            }
            else
            {
                Menu.enableALLButtons();
            }
        }

        public void invisibleButton(int buttonGroupIndex, int ButtonIndex)
        {
            if (Menu1 != null)
            {
                Menu1.invisibleButton(buttonGroupIndex, ButtonIndex);
            }
            else
            {
                Menu.invisibleButton(buttonGroupIndex, ButtonIndex);
            }
        }

        public void visibleButton(int buttonGroupIndex, int ButtonIndex)
        {
            if (Menu1 != null)
            {
                Menu1.visibleButton(buttonGroupIndex, ButtonIndex);
            }
            else
            {
                Menu.visibleButton(buttonGroupIndex, ButtonIndex);
            }
        }

        public void invisibleButton()
        {
            if (Menu1 != null)
            {
                Menu1.invisibleCurrentButton();
            }
            else
            {
                Menu.invisibleCurrentButton();
            }
        }

        public void visibleButton()
        {
            if (Menu1 != null)
            {
                Menu1.visibleCurrentButton();
            }
            else
            {
                Menu.visibleCurrentButton();
            }
        }

        public void visibleALLButtons()
        {
            if (Menu1 != null)
            {
                Menu1.visibleALLButtons();
            }
            else
            {
                Menu.visibleALLButtons();
            }
        }

        public void invisibleALLButtons()
        {
            if (Menu1 != null)
            {
                Menu1.invisibleALLButtons();
            }
            else
            {
                Menu.invisibleALLButtons();
            }
        }

        public void setGraphicsImage()
        {
            if (Menu1 != null)
            {
                Menu1.setGraphicImage();
            }
            else
            {
                Menu.setGraphicImage();
            }
        }

        /// <summary>
        /// Draws the base menu first and the overlay after it, so the overlay's drawing comes
        /// later. Menu must not be null here.
        /// </summary>
        public void Draw(bool DrawCursor)
        {
            Menu.draw(DrawCursor);

            if (Menu1 != null)
            {
                Menu1.draw(DrawCursor);
            }

        }//end Draw

        /// <summary>
        /// Draws each menu's cursor in the same order as Draw.
        /// </summary>
        public void DrawCursor(bool check4MouseOnMenu)
        {

            Menu.DrawCursor(check4MouseOnMenu);

            if (Menu1 != null)
            {
                Menu1.DrawCursor(check4MouseOnMenu);
            }


        }//end DrawCursor

        /// <summary>
        /// Special draws go to one menu only: the overlay when it is open, the base menu otherwise.
        /// </summary>
        public void DrawSpecialString(ref String text, ref Vector2 position, ref Color color)
        {
            if (Menu1 != null)
            {
                Menu1.DrawSpecialString(ref text, ref position, ref color);
            }
            else
            {
                Menu.DrawSpecialString(ref text, ref position, ref color);
            }
        }//end DrawSpecialString

        public void DrawSpecialTexture(ref Texture2D texture, ref Vector2 position, ref Single rotation)
        {
            if (Menu1 != null)
            {
                Menu1.DrawSpecialTexture(ref texture, ref position, ref rotation);
            }
            else
            {
                Menu.DrawSpecialTexture(ref texture, ref position, ref rotation);
            }
        }//end DrawSpecialTexture

        public void DrawSpecialTexture(ref Texture2D texture, ref Vector2 position)
        {
            if (Menu1 != null)
            {
                Menu1.DrawSpecialTexture(ref texture, ref position);
            }
            else
            {
                Menu.DrawSpecialTexture(ref texture, ref position);
            }
        }

        /// <summary>
        /// From here on, most methods prefer the base menu and use the overlay only when Menu is
        /// null, the reverse of the methods above. With both menus null they throw.
        /// </summary>
        public void SaveScript()
        {
            if (Menu != null)
            {
                Menu.SaveScript();
            }
            else
            {
                Menu1.SaveScript();
            }
        }//end Save Script

        public void ChangeMenuBGImage(String BGFullPath)
        {
            if (Menu != null)
            {
                Menu.ChangeBGImage(BGFullPath);
            }
            else
            {
                Menu1.ChangeBGImage(BGFullPath);
            }
        }//end ChangeMenuBGImage

        public void ChangBGType( String val)
        {
            if (Menu != null)
            {
                Menu.setBGType(val);
            }
            else
            {
                Menu1.setBGType(val);
            }
        }

        /// <summary>
        /// Returns the menu's background type as its ToString text.
        /// </summary>
        public String getBGType()
        {
            if (Menu != null)
            {
                return Menu.getBGType().ToString();
            }
            else
            {
                return Menu1.getBGType().ToString();
            }
        }
        
        public void ChangeBGPosition(Vector2 newPos)
        {
            if (Menu != null)
            {
                Menu.setBGPosition(newPos);
            }
            else
            {
                Menu1.setBGPosition(newPos);
            }
        }//end ChangeBGPosition

        public Vector2 getBGPosition()
        {
            if (Menu != null)
            {
                return Menu.getBGPosition();
            }
            else
            {
                return Menu1.getBGPosition();
            }

        }//end getBGPosition

        public String[] getCycleGraphicDirectories()
        {
            if (Menu != null)
            {
                return Menu.getCycleGraphicDirectories();
            }
            else
            {
                return Menu1.getCycleGraphicDirectories();
            }
        }//end getCycleGraphicDirectories

        public Int32[] getCycleGraphicsIndices()
        {
            if (Menu != null)
            {
                return Menu.getCycleGraphicIndices();
            }
            else
            {
                return Menu1.getCycleGraphicIndices();
            }
        }//end getCycleGraphicsIndices

        /// <summary>
        /// Adding a cycle graphic here does not register its key in lastCycleGraphicName; that
        /// happens only when a menu is built or switched to.
        /// </summary>
        public void AddCycleGraphic(String DirectoryName, int Index)
        {
            if (Menu != null)
            {
                Menu.AddCycleGraphic(DirectoryName, Index);
            }
            else
            {
                Menu1.AddCycleGraphic(DirectoryName, Index);
            }
        }//end AddCycleGraphic

        /// <summary>
        /// listIndex is a position in the menu's cycle-graphic list. lastCycleGraphicName is not
        /// touched, so the stored name for that graphic's key remains.
        /// </summary>
        public void RemoveCycleGraphic(int listIndex)
        {
            if (Menu != null)
            {
                Menu.RemoveCycleGraphics(listIndex);
            }
            else
            {
                Menu1.RemoveCycleGraphics(listIndex);
            }
        }//end RemoveCycleGraphic

        public void AddTextBox(String ID, String text, Vector2 pos, float scale, Color col)
        {
            if (Menu != null)
            {
                Menu.AddTextBox(ID, text, pos, scale, col);
            }
            else
            {
                Menu1.AddTextBox(ID, text, pos, scale, col);
            }
        }//end AddTextBox

        public void RemoveTextBox(int removeAtIndex)
        {
            if (Menu != null)
            {
                Menu.RemoveTextBox(removeAtIndex);
            }
            else
            {
                Menu1.RemoveTextBox(removeAtIndex);
            }
        }//end RemoveTextBox

        /// <summary>
        /// The text box getters and setters go back to preferring the overlay when one is open.
        /// </summary>
        public String[] getTextBoxes()
        {
            if (Menu1 != null)
            {
                return Menu1.getTextBoxes();
            }
            else
            {
                return Menu.getTextBoxes();
            }
        }//end getTextBoxes

        public String getTextBoxText(int index)
        {
            if (Menu1 != null)
            {
                return Menu1.getTextBoxText(index);
            }
            else
            {
                return Menu.getTextBoxText(index);
            }

        }

        /// <summary>
        /// Looks the text box up by ID instead of by position.
        /// </summary>
        public String getTextBoxTextID(String ID)
        {
            if (Menu1 != null)
            {
                return Menu1.getTextBoxTextByID(ID);
            }
            else
            {
                return Menu.getTextBoxTextByID(ID);
            }

        }
        
        public Vector2 getTextBoxPos(int index)
        {
            if (Menu1 != null)
            {
                return Menu1.getTextBoxPos(index);
            }
            else
            {
                return Menu.getTextBoxPos(index);
            }
        }

        public float getTextBoxScale(int index)
        {
            if (Menu1 != null)
            {
                return Menu1.getTextBoxScale(index);
            }
            else
            {
                return Menu.getTextBoxScale(index);
            }

        }
        
        /// <summary>
        /// The red, green and blue getters each return one byte of the text box's colour from the
        /// active menu.
        /// </summary>
        public byte getTextBoxColorR(int index)
        {
            if (Menu1 != null)
            {
                return Menu1.getTextBoxColorR(index);
            }
            else
            {
                return Menu.getTextBoxColorR(index);
            }

        }

        public byte getTextBoxColorG(int index)
        {
            if (Menu1 != null)
            {
                return Menu1.getTextBoxColorG(index);
            }
            else
            {
                return Menu.getTextBoxColorG(index);
            }

        }
        
        public byte getTextBoxColorB(int index)
        {
            if (Menu1 != null)
            {
                return Menu1.getTextBoxColorB(index);
            }
            else
            {
                return Menu.getTextBoxColorB(index);
            }

        }
        
        public String getTextBoxID(int index)
        {
            if (Menu1 != null)
            {
                return Menu1.getTextBoxID(index);
            }
            else
            {
                return Menu.getTextBoxID(index);
            }
        }
        
        public void setTextBoxText(int index, String text)
        {
            if (Menu1 != null)
            {
                Menu1.setTextBoxText(index, text);
            }
            else
            {
                Menu.setTextBoxText(index, text);
            }

        }

        /// <summary>
        /// Sets text by ID rather than by position; the active menu finds the box.
        /// </summary>
        public void setTextBoxTextID(String ID, String text)
        {
            if (Menu1 != null)
            {
                Menu1.setTextBoxTextByID(ID, text);
            }
            else
            {
                Menu.setTextBoxTextByID(ID, text);
            }

        }
        
        public void setTextBoxID(int index, String ID)
        {
            if (Menu1 != null)
            {
                Menu1.setTextBoxID(index, ID);
            }
            else
            {
                Menu.setTextBoxID(index, ID);
            }
        }

        /// <summary>
        /// Passes the limit and the ID to the active menu unchanged.
        /// </summary>
        public void setTextboxMinValue(short minValue, String ID)
        {
            if (Menu1 != null)
            {
                Menu1.setTextBoxMinValueID(minValue, ID);
            }
            else
            {
                Menu.setTextBoxMinValueID(minValue, ID);
            }
        }

        public void setTextboxMaxValue(short maxValue, String ID)
        {
            if (Menu1 != null)
            {
                Menu1.setTextBoxMaxValueID(maxValue, ID);
            }
            else
            {
                Menu.setTextBoxMaxValueID(maxValue, ID);
            }
        }
        
        public void setTextBoxPosition(int index, Vector2 pos)
        {
            if (Menu1 != null)
            {
                Menu1.setTextBoxPos(index,pos);
            }
            else
            {
                Menu.setTextBoxPos(index,pos);
            }

        }

        public void setTextBoxScale(int index, float scale)
        {
            if (Menu1 != null)
            {
                Menu1.setTextBoxScale(index, scale);
            }
            else
            {
                Menu.setTextBoxScale(index, scale);
            }

        }

        public void setTextBoxColor(int index, Color color)
        {
            if (Menu1 != null)
            {
                Menu1.setTextBoxColor(index, color);
            }
            else
            {
                Menu.setTextBoxColor(index, color);
            }
        }

        /// <summary>
        /// Colours by ID; setTextBoxColor above works by position.
        /// </summary>
        public void setTextBoxColorID(String ID, Color color)
        {
            if (Menu1 != null)
            {
                Menu1.setTextBoxColorID(ID, color);
            }
            else
            {
                Menu.setTextBoxColorID(ID, color);
            }
        }
        
        /// <summary>
        /// The graphics and slider methods go back to preferring the base menu.
        /// </summary>
        public int getNumberGraphics()
        {
            if (Menu != null)
            {
                return Menu.getNumberGraphics();
            }
            else
            {
                return Menu1.getNumberGraphics();
            }
        }//end getNumberGraphics()
        
        /// <summary>
        /// Returns whatever the chosen menu's getAllSliderIds gives.
        /// </summary>
        public String[] getSliderBGNames()
        {

            if (Menu != null)
            {
                return Menu.getAllSliderIds();
            }
            else
            {
                return Menu1.getAllSliderIds();
            }

        }//end getSliderBGNames

        public String getSliderID(int Index)
        {

            if (Menu != null)
            {
                return Menu.getSliderID(Index);
            }
            else
            {
                return Menu1.getSliderID(Index);
            }

        }

        public void setSliderID(int Index, String val)
        {

            if (Menu != null)
            {
                Menu.setSliderID(Index,val);
            }
            else
            {
                Menu1.setSliderID(Index,val);
            }

        }

        public Vector2 getSliderPosition(int Index)
        {
            if (Menu != null)
            {
                return Menu.getSliderPosition(Index);
            }
            else
            {
                return Menu1.getSliderPosition(Index);
            }
        }

        public void setSliderPosition(int Index, Vector2 pos)
        {
            if (Menu != null)
            {
                Menu.setSliderPosition(Index,pos);
            }
            else
            {
                Menu1.setSliderPosition(Index,pos);
            }
        }

        public String getSliderBGName(int Index)
        {

            if (Menu != null)
            {
                return Menu.getSliderBGName(Index);
            }
            else
            {
                return Menu1.getSliderBGName(Index);
            }

        }//end getSliderBGName

        public void setSliderBG(int Index, String FileName)
        {
            if (Menu != null)
            {
                Menu.setSliderBGName(Index, FileName);
            }
            else
            {
                Menu1.setSliderBGName(Index, FileName);
            }
        }

        public String getSliderPointerName(int Index)
        {
            if (Menu != null)
            {
                return Menu.getSliderPointerName(Index);
            }
            else
            {
                return Menu1.getSliderPointerName(Index);
            }
        
        }

        public void setSliderPointerName(int Index, String val)
        {
            if (Menu != null)
            {
                 Menu.setSliderPointerName(Index,val);
            }
            else
            {
                Menu1.setSliderPointerName(Index,val);
            }
        }

        public float getSliderMinVal(int Index)
        {
            if (Menu != null)
            {
                return Menu.getSliderMinVal(Index);
            }
            else
            {
                return Menu1.getSliderMinVal(Index);
            }

        }//end getSliderMinVal



        public void setSliderMinVal(int Index, float minVal)
        {
            if (Menu != null)
            {
                Menu.setSliderMinVal(Index,minVal);
            }
            else
            {
                Menu1.setSliderMinVal(Index,minVal);
            }
        }

        public float getSliderMaxVal(int Index)
        {
            if (Menu != null)
            {
                return Menu.getSliderMaxVal(Index);
            }
            else
            {
                return Menu1.getSliderMaxVal(Index);
            }
        }


        public void setSliderMaxVal(int Index, float maxVal)
        {
            if (Menu != null)
            {
                Menu.setSliderMaxVal(Index, maxVal);
            }
            else
            {
                Menu1.setSliderMaxVal(Index, maxVal);
            }
        }

        public float getSliderDefaultVal(int Index)
        {
            if (Menu != null)
            {
                return Menu.getSliderDefaultVal(Index);
            }
            else
            {
                return Menu1.getSliderDefaultVal(Index);
            }
        }

        public void setSliderDefaultVal(int Index, float defVal)
        {
            if (Menu != null)
            {
                Menu.setSliderDefaultVal(Index, defVal);
            }
            else
            {
                Menu1.setSliderDefaultVal(Index, defVal);
            }
        }

        public float getSliderStepVal(int Index)
        {
            if (Menu != null)
            {
                return Menu.getSliderStepVal(Index);
            }
            else
            {
                return Menu1.getSliderStepVal(Index);
            }
        }

        public void setSliderStepVal(int Index, float stepVal)
        {
            if (Menu != null)
            {
                Menu.setSliderStepVal(Index, stepVal);
            }
            else
            {
                Menu1.setSliderStepVal(Index, stepVal);
            }
        }

        /// <summary>
        /// Arguments pass through in the same order, with the maximum before the minimum.
        /// </summary>
        public void AddSlider(String BGFileName, String PointerFileName, String ID, float maxVal, float minVal, float defVal, float stepVal, Vector2 position)
        {
            if (Menu != null)
            {
                Menu.AddSlider(BGFileName, PointerFileName, ID, maxVal, minVal, defVal, stepVal,position);
            }
            else
            {
                Menu1.AddSlider(BGFileName, PointerFileName, ID, maxVal, minVal, defVal, stepVal,position);
            }
        }//end AddSlider

        /// <summary>
        /// Takes the same arguments as AddSlider, with the slider's Index first.
        /// </summary>
        public void EditSlider(int Index, String BGFileName, String PointerFileName, String ID, float maxVal, float minVal, float defVal, float stepVal, Vector2 position)
        {
            if (Menu != null)
            {
                Menu.EditSlider(Index,BGFileName, PointerFileName, ID, maxVal, minVal, defVal, stepVal, position);
            }
            else
            {
                Menu1.EditSlider(Index,BGFileName, PointerFileName, ID, maxVal, minVal, defVal, stepVal, position);
            }
        }

        public void RemoveSlider(int Index)
        {
            if (Menu != null)
            {
                Menu.RemoveSlider(Index);
            }
            else
            {
                Menu1.RemoveSlider(Index);
            }
        }

        /// <summary>
        /// Forwards to getGrpahicsNames on the chosen menu.
        /// </summary>
        public String[] GetGraphicsNames()
        {
            if (Menu != null)
            {
                return Menu.getGrpahicsNames();
            }
            else
            {
                return Menu1.getGrpahicsNames();
            }
        }//end GetGraphicsNames

        public void AddGraphics(String TextureName, Vector2 position, int unlockLevel)
        {
            if (Menu != null)
            {
                Menu.AddGraphic(TextureName,position, unlockLevel);
            }
            else
            {
                Menu1.AddGraphic(TextureName, position, unlockLevel);
            }
        }//end AddGraphics

        public void RemoveGraphics(int Index)
        {
            if (Menu != null)
            {
                Menu.RemoveGraphic(Index);
            }
            else
            {
                Menu1.RemoveGraphic(Index);
            }
        }//end RemoveGraphics

        public void EditGraphic(int Index,String TextureName, Vector2 position, int unlockLevel)
        {
            if (Menu != null)
            {
                Menu.EditGraphic(Index,TextureName, position, unlockLevel);
            }
            else
            {
                Menu1.EditGraphic(Index, TextureName, position, unlockLevel);
            }
        }//end EditGraphic

        public String getGraphicImageName(int Index)
        {
            if (Menu != null)
            {
                return Menu.getGraphicImageName(Index);
            }
            else
            {
                return Menu1.getGraphicImageName(Index);
            }

        }//end getGraphicImageName

        public Vector2 getGraphicPosition(int Index)
        {
            if (Menu != null)
            {
                return Menu.getGraphicPosition(Index);
            }
            else
            {
                return Menu1.getGraphicPosition(Index);
            }

        }//end getGraphicPosition

        public int getGraphicUnlockLevel(int Index)
        {
            if (Menu != null)
            {
                return Menu.getGraphicUnlockLevel(Index);
            }
            else
            {
                return Menu1.getGraphicUnlockLevel(Index);
            }

        }//end getGraphicUnlockLevel

        /// <summary>
        /// The button editing methods also prefer the base menu.
        /// </summary>
        public String[] getButtonNames()
        {
            if (Menu != null)
            {
                return Menu.getButtonNames();
            }
            else
            {
                return Menu1.getButtonNames();
            }
        }//end GetButtonNames

        public void setButtonImageName(int GroupIndex, int ButtonIndex, String imageName)
        {
            if (Menu != null)
            {
                Menu.setButtonImageName(GroupIndex, ButtonIndex, imageName);
            }
            else
            {
                Menu1.setButtonImageName(GroupIndex, ButtonIndex, imageName);
            }
        }//end setButtonImageName

        public String[] getButtonBehaviours(int Index)
        {
            if (Menu != null)
            {
                return Menu.getButtonBehaviours(Index);
            }
            else
            {
                return Menu1.getButtonBehaviours(Index);
            }
        }

        public Button_Behaviour getButtonBehaviourFromString(String Behaviour)
        {

            if (Menu != null)
            {
                return Menu.getButtonBehaviourFromString(Behaviour);
            }
            else
            {
                return Menu1.getButtonBehaviourFromString(Behaviour);
            }
        
        }

        /// <summary>
        /// The three arrays pass through as given; this method does not check their lengths against
        /// each other.
        /// </summary>
        public void setBehaviours(int GroupIndex, int ButtonIndex, Button_Behaviour[] newBehaviours, String[] newBehaviourValues, bool[] newDoubleClickFlag)
        {

            if (Menu != null)
            {
                Menu.setBehaviours(GroupIndex, ButtonIndex, newBehaviours, newBehaviourValues, newDoubleClickFlag);
            }
            else
            {
                Menu1.setBehaviours(GroupIndex, ButtonIndex, newBehaviours, newBehaviourValues, newDoubleClickFlag);
            }

        }
        
        public Vector2 getButtonPosition(int GroupIndex, int ButtonIndex)
        {
            if (Menu != null)
            {
                return Menu.getButtonPosition(GroupIndex, ButtonIndex);
            }
            else
            {
                return Menu1.getButtonPosition(GroupIndex, ButtonIndex);
            }

        }//end getButtonPosition

        public void setButtonPosition(int GroupIndex, int ButtonIndex, Vector2 newPosition)
        {
            if (Menu != null)
            {
                Menu.setButtonPosition(GroupIndex, ButtonIndex, newPosition);
            }
            else
            {
                Menu1.setButtonPosition(GroupIndex, ButtonIndex, newPosition);
            }
        }//end setButtonPosition

        public bool[] getButtonDoubleClickFlag(int GroupIndex, int ButtonIndex)
        {

            if (Menu != null)
            {
                return Menu.getButtonDoubleClickFlag(GroupIndex, ButtonIndex);
            }
            else
            {
                return Menu1.getButtonDoubleClickFlag(GroupIndex, ButtonIndex);
            }

        }//end getButtonDoubleClickFlag

        public Buttons getButtonController(int GroupIndex, int ButtonIndex)
        {

            if (Menu != null)
            {
                return Menu.getButtonController(GroupIndex, ButtonIndex);
            }
            else
            {
                return Menu1.getButtonController(GroupIndex, ButtonIndex);
            }

        }//end getButtonController

        public void setButtonController(int GroupIndex, int ButtonIndex, Buttons newButton)
        {
            if (Menu != null)
            {
                Menu.setButtonController(GroupIndex, ButtonIndex, newButton);
            }
            else
            {
                Menu1.setButtonController(GroupIndex, ButtonIndex, newButton);
            }
        }

        public ANIMATION2D getButtonRolloverAction(int GroupIndex, int ButtonIndex)
        {
            if (Menu != null)
            {
                return Menu.getButtonRolloverAction(GroupIndex, ButtonIndex);
            }
            else
            {
                return Menu1.getButtonRolloverAction(GroupIndex, ButtonIndex);
            } 
        }

        public void setButtonRolloverAction(int GroupIndex, int ButtonIndex, ANIMATION2D newAction)
        {
            if (Menu != null)
            {
                Menu.setButtonRolloverAction(GroupIndex, ButtonIndex, newAction);

            }
            else
            {
                Menu1.setButtonRolloverAction(GroupIndex, ButtonIndex, newAction);
            }
        }//end setButtonRolloverAction

        public float getButtonRolloverDistance(int GroupIndex, int ButtonIndex)
        {

            if (Menu != null)
            {
                return Menu.getButtonRolloverDistance(GroupIndex, ButtonIndex);
            }
            else
            {
                return Menu1.getButtonRolloverDistance(GroupIndex, ButtonIndex);
            }
           
        }//end getButtonRolloverDistance

        public void setButtonRolloverDistance(int GroupIndex, int ButtonIndex, float newDistance)
        {
            if (Menu != null)
            {
                Menu.setButtonRolloverDistance( GroupIndex,  ButtonIndex,  newDistance);
            }
            else
            {
                Menu1.setButtonRolloverDistance(GroupIndex, ButtonIndex, newDistance);
            }
        }//end setButtonRolloverDistance

        public float getButtonRolloverSpeed(int GroupIndex, int ButtonIndex)
        {
            if (Menu != null)
            {
                return Menu.getButtonRolloverSpeed(GroupIndex, ButtonIndex);
            }
            else
            {
                return Menu1.getButtonRolloverSpeed(GroupIndex, ButtonIndex);
            }
        }//end getButtonRolloverSpeed

        public void setButtonRolloverSpeed(int GroupIndex, int ButtonIndex, float newSpeed)
        {

            if (Menu != null)
            {
                Menu.setButtonRolloverSpeed(GroupIndex, ButtonIndex, newSpeed);
            }
            else
            {
                Menu1.setButtonRolloverSpeed(GroupIndex, ButtonIndex, newSpeed);
            }
        }//end setButtonRolloverSpeed

        public String getButtonRolloverToolTip(int GroupIndex, int ButtonIndex)
        {
            if (Menu != null)
            {
                return Menu.getButtonRolloverToolTip(GroupIndex, ButtonIndex);
            }
            else
            {
                return Menu1.getButtonRolloverToolTip(GroupIndex, ButtonIndex);
            }
        }//end getButtonRolloverToolTip

        public void setButtonRolloverToolTip(int GroupIndex, int ButtonIndex, String newToolTip)
        {
            if (Menu != null)
            {
                Menu.setButtonRolloverToolTip(GroupIndex, ButtonIndex, newToolTip);
            }
            else
            {
                Menu1.setButtonRolloverToolTip(GroupIndex, ButtonIndex, newToolTip);
            }
        }//end setButtonRolloverToolTip

        public Vector2 getButtonRolloverToolTipPos(int GroupIndex, int ButtonIndex)
        {
            if (Menu != null)
            {
                return Menu.getButtonRolloverToolTipPos(GroupIndex, ButtonIndex);
            }
            else
            {
                return Menu1.getButtonRolloverToolTipPos(GroupIndex, ButtonIndex);
            }
        }

        public void setButtonRolloverToolTipPos(int GroupIndex, int ButtonIndex, Vector2 newToolTipPos)
        {
            if (Menu != null)
            {
                Menu.setButtonRolloverToolTipPos(GroupIndex, ButtonIndex, newToolTipPos);
            }
            else
            {
                Menu1.setButtonRolloverToolTipPos(GroupIndex, ButtonIndex, newToolTipPos);
            }
        }//end setButtonRolloverToolTipPos

        public bool getButtonCheckNullGraphic(int GroupIndex, int ButtonIndex)
        {
            if (Menu != null)
            {
                return Menu.getButtonCheckNullGraphic(GroupIndex, ButtonIndex);
            }
            else
            {
                return Menu1.getButtonCheckNullGraphic(GroupIndex, ButtonIndex);
            }
        }//end getButtonCheckNullGraphic

        public void setButtonCheckNullGraphic(int GroupIndex, int ButtonIndex, bool newCheckedFlag)
        {
            if (Menu != null)
            {
                Menu.setButtonCheckNullGraphic(GroupIndex, ButtonIndex, newCheckedFlag);
            }
            else
            {
                Menu1.setButtonCheckNullGraphic(GroupIndex, ButtonIndex, newCheckedFlag);
            }
        }//end setButtonCheckNullGraphic

        public int getButtonUnlockLevel(int GroupIndex, int ButtonIndex)
        {
            if (Menu != null)
            {
                return Menu.getButtonUnlockLevel(GroupIndex, ButtonIndex);
            }
            else
            {
                return Menu1.getButtonUnlockLevel(GroupIndex, ButtonIndex);
            }
        }

        public void setButtonUnlockLevel(int GroupIndex, int ButtonIndex, int newUnlockLevel)
        {
            if (Menu != null)
            {
                Menu.setButtonUnlockLevel(GroupIndex, ButtonIndex, newUnlockLevel);
            }
            else
            {
                Menu1.setButtonUnlockLevel(GroupIndex, ButtonIndex, newUnlockLevel);
            }
        }//end setButtonUnlockLevel

        /// <summary>
        /// Reads the chosen menu's NumButtonGroups member directly.
        /// </summary>
        public int getNumButtonGroups()
        {
            if (Menu != null)
            {
                return Menu.NumButtonGroups;
            }
            else
            {
                return Menu1.NumButtonGroups;
            }
        }//end getNumButtonGroups

        /// <summary>
        /// GroupIndex must be a valid group of the chosen menu, because NumberButtons is indexed
        /// directly.
        /// </summary>
        public int getNumButtonsInGroups(int GroupIndex)
        {
            if (Menu != null)
            {
                return Menu.NumberButtons[GroupIndex];
            }
            else
            {
                return Menu1.NumberButtons[GroupIndex];
            }
        }//end getNumButtonsInGroups

        public String[] getButtonNamesInGroup(int GroupIndex)
        {
            if (Menu != null)
            {
                return Menu.getButtonNamesInGroup(GroupIndex);
            }
            else
            {
                return Menu1.getButtonNamesInGroup(GroupIndex);
            }
        }//end getButtonNamesInGroup

        /// <summary>
        /// Returns the list the chosen menu gives for that button.
        /// </summary>
        public List<String> getButtonBehaviourValue(int groupIndex, int ButtonIndex)
        {
            if (Menu != null)
            {
                return Menu.getBehaviourValues(groupIndex, ButtonIndex);

            }
            else
            {
                return Menu1.getBehaviourValues(groupIndex, ButtonIndex);
            }
        }//end getButtonBehaviourValue

        public String getButtonHightlightName(int groupIndex, int ButtonIndex)
        {
            if (Menu != null)
            {
                return Menu.getButtonHightlightName(groupIndex, ButtonIndex);

            }
            else
            {
                return Menu1.getButtonHightlightName(groupIndex, ButtonIndex);
            }

        }//end getButtonHightlightName

        public void setButtonHightlight(int groupIndex, int ButtonIndex, String HighlightName)
        {
            if (Menu != null)
            {
                 Menu.setButtonHightlight(groupIndex, ButtonIndex,  HighlightName);

            }
            else
            {
                Menu1.setButtonHightlight(groupIndex, ButtonIndex, HighlightName);
            }

        }//end setButtonHightlight

        /// <summary>
        /// True when the mouse is over the overlay or over the base menu. The overlay is checked
        /// first, and the base menu is asked only when there is no overlay or the overlay reports
        /// false.
        /// </summary>
        public Boolean isMouseONMenu()
        {


            Boolean returnValue = false;

            if (Menu1 != null)
            {
                returnValue = Menu1.IsMouseOnMenu();
            }

            // Skipped once the overlay reports true, so the base menu is not asked.
            if (!returnValue)
            {
                returnValue = Menu.IsMouseOnMenu();
            }


            return returnValue;
        }//end isMouseONMenu

    }//end class
    
}//end namespace JaltaTro
