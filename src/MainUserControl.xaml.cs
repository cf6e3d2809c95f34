/*
 * Runs a text adventure inside a WPF user control. Game state lives in a room table p, an object
 * table ob whose entries record the room each object is in, the current room cp and two puzzle
 * flags. Pressing Return in textBox1 sends the typed line through input_command, which turns its
 * first two words into verb and noun indices, and then through do_command, which calls one verb_
 * handler and rebuilds the room text through show_room. Handlers report by appending to
 * szActionDescription, and OnRender draws that log above the input box with the room text in a
 * banner at the top. Hiding textBox1 marks the game as over, and save, load and quit check for it;
 * saving and loading write and read the changeable state as one integer per line.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IndiaPalace
{
    /// <summary>
    /// Interaction logic for MainUserControl.xaml
    /// </summary>
    public partial class MainUserControl : UserControl
    {
        /// <summary>
        /// Set from outside; when it is non-null, its save menu item is enabled or disabled as a
        /// game starts or ends.
        /// </summary>
        public MainWindow owner;
        /// <summary>
        /// Banner text for the current room, rebuilt from scratch by show_room after every command
        /// and drawn at the top of the control.
        /// </summary>
        private string szRoomDescription;
        /// <summary>
        /// Running log of echoed commands and replies. Handlers only append to it, and
        /// trim_action_text keeps it near 2048 characters by dropping whole lines from the front.
        /// </summary>
        private string szActionDescription;
        /// <summary>
        /// Room table indexed by Rooms values 0 to 22. Entry 0 is an unnamed placeholder, and an
        /// exit value of 0 means there is no way out in that direction.
        /// </summary>
        private place[] p;
        /// <summary>
        /// Object table indexed by Objects. Each entry's room field is its location: 0 (Rooms.NONE)
        /// takes it out of play, 23 (Rooms.INVENTORY) means carried, and 6 (Rooms.POINTS) counts
        /// toward the score.
        /// </summary>
        private adventure_object[] ob;
        /// <summary>
        /// Index into p of the player's current room. It starts at 1 and is changed by move_dir and
        /// by several verbs that move the player directly.
        /// </summary>
        private int cp;
        /// <summary>
        /// Progress of the rope puzzle: NotTied, then Tied by verb_tie, then Bridge once the tied
        /// pair is thrown at the vat.
        /// </summary>
        private TiedRopeState tiedRopeState;
        private PhaserSetting phaserSetting;
        /// <summary>
        /// verb_str and noun_str keep the words as typed, neither cut to four letters nor
        /// uppercased, so replies such as "kill what?" echo the player's own spelling.
        /// </summary>
        private string verb_str;
        private string noun_str;

        public MainUserControl()
        {
            InitializeComponent();
            // initialize_game must run before show_room, which reads p, ob and cp to build the
            // banner.
            initialize_game();
            show_room();
            // Assigned rather than appended, so this intro is the first entry in the log; focusing
            // the box lets the player type at once.
            szActionDescription = "In a small town in India, you have heard about a nearby palace that is deserted\nand supposedly haunted.  It has not been cleared of its treasures, however.\nThat job is yours.\n";
            textBox1.Focus();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // All the text on screen apart from the child controls is painted here, so any change
            // to the texts needs InvalidateVisual to show, as textBox1_KeyDown and LoadGame call
            // it.
            DrawContents(drawingContext);
        }

        private void trim_action_text()
        {
            int crlf;

            // Drops the oldest lines one at a time until the log is at most 2048 characters;
            // cutting just after a newline keeps every remaining line whole. Example: a
            // 2100-character log whose first line is 60 characters including its newline becomes
            // 2040 characters after one pass.
            while (szActionDescription.Length > 2048)
            {
                crlf = szActionDescription.IndexOf('\n');
                // A log with no newline can't be cut on a line boundary, so it is left longer than
                // the limit.
                if (crlf == -1)
                    return;
                szActionDescription = szActionDescription.Substring(crlf + 1);
            }
        }

        private void initialize_game()
        {
            // Argument order after the name is north, south, east, west, up, down, and each
            // non-zero value is the index of the room that exit leads to. Example: p[4] leads
            // north to 3, south to 9, east to 5 and west to 22.
            p = new place[23];
            p[0] = new place("", 0, 0, 0, 0, 0, 0);
            p[1] = new place("You are in a valley near a palace", 0, 0, 3, 0, 2, 0);
            p[2] = new place("You are at the top of a ledge above a valley", 0, 0, 0, 0, 0, 1);
            p[3] = new place("You are at the foot of the palace door", 0, 0, 0, 1, 0, 0);
            p[4] = new place("You are in a foyer", 3, 9, 5, 22, 0, 0);
            p[5] = new place("You are in a room with a rocky inscription", 0, 0, 0, 4, 0, 0);
            p[6] = new place("You are in the *score* room", 0, 0, 0, 0, 22, 0);
            p[7] = new place("You are in the rough room", 0, 0, 8, 0, 0, 0);
            p[8] = new place("You are in a light-headed place", 0, 0, 0, 7, 0, 0);
            p[9] = new place("You are at the end of a passageway", 4, 0, 10, 0, 0, 0);
            p[10] = new place("You are in the ancient weapons room", 0, 0, 0, 9, 0, 0);
            // Rooms 11 and 12 start with no exits at all; they are entered and left through
            // commands that set cp directly, such as verb_say, verb_pick and verb_clap, or through
            // exits opened later.
            p[11] = new place("You are in another day-oh room", 0, 0, 0, 0, 0, 0);
            p[12] = new place("You are at the bottom of a shaft", 0, 0, 0, 0, 0, 0);
            p[13] = new place("You are at the top of a shaft", 0, 0, 14, 0, 0, 0);
            p[14] = new place("You are in a guard house", 15, 0, 0, 13, 0, 0);
            p[15] = new place("You are on one side of an acid vat", 0, 14, 0, 0, 0, 0);
            p[16] = new place("You are on the other side of the acid vat", 0, 0, 0, 0, 17, 0);
            p[17] = new place("You are in an old slavery house", 0, 0, 0, 0, 0, 16);
            p[18] = new place("You are at the end of a secret passage", 0, 0, 0, 17, 0, 0);
            p[19] = new place("You are in a treasure room", 0, 20, 0, 0, 0, 0);
            p[20] = new place("You are at the end of another secret passage", 0, 0, 0, 17, 0, 0);
            p[21] = new place("You are in a secret treasure room", 0, 0, 0, 20, 0, 0);
            p[22] = new place("You are at the top of some slippery steps", 0, 0, 4, 0, 0, 6);
            // Sized by Objects.N_OBS so each Objects value indexes its own entry; the second
            // argument is the starting room. Entries 14 and 18 start in room 0, out of play, and
            // come into the game when the woman is stunned or the cannon is fired.
            ob = new adventure_object[(int)Objects.N_OBS];
            ob[0] = new adventure_object("", 0);
            ob[1] = new adventure_object("Loaded cannon", 2);
            ob[2] = new adventure_object("Big wooden door", 3);
            ob[3] = new adventure_object("Pair of hiking boots", 7);
            // The names framed by asterisks are the six treasures that show_score counts: carpet,
            // phaser, crown, lamp, ruby and jewels.
            ob[4] = new adventure_object("* Flying carpet *", 8);
            ob[5] = new adventure_object("Miner's pick", 11);
            ob[6] = new adventure_object("Glowing scimitar", 10);
            ob[7] = new adventure_object("Southbound stone wall", 9);
            ob[8] = new adventure_object("Pile of rubble", 12);
            ob[9] = new adventure_object("* Technological phaser *", 13);
            ob[10] = new adventure_object("Wraithlike guard", 14);
            ob[11] = new adventure_object("Coil of rope", 15);
            ob[12] = new adventure_object("* Gold India crown *", 16);
            ob[13] = new adventure_object("Slave woman", 17);
            ob[14] = new adventure_object("Stunned slave woman", 0);
            ob[15] = new adventure_object("* Magic lamp *", 18);
            ob[16] = new adventure_object("* Uncut ruby *", 19);
            ob[17] = new adventure_object("* Chest of jewels *", 21);
            ob[18] = new adventure_object("Empty cannon", 0);
            // Play starts in room 1 with the rope untied and the phaser on stun; all three values
            // are also written to the save file.
            cp = 1;
            tiedRopeState = TiedRopeState.NotTied;
            phaserSetting = PhaserSetting.Stun;
        }

        private void show_room()
        {
            // Indexed by Directions, so sz[k] names exit k.
            string[] sz = new string[] { "North", "South", "East", "West", "Up", "Down" };
            bool firsttime;
            int len;
            int k;

            // Starts from the room name; the object list and the exit list are appended only when
            // the room has any.
            szRoomDescription = p[cp].name + ".";
            firsttime = false;
            len = 0;
            // Starts at 1 to skip the placeholder object. Items share a line until adding the next
            // name would pass 77 characters, counting each name plus the three characters of ".
            // ". Example: with len at 70, a 12-character name gives 82 > 77, so a line break comes
            // first.
            for (int i = 1; i < ob.Length; i++)
            {
                if (ob[i].room == cp)
                {
                    if (!firsttime)
                    {
                        szRoomDescription += "  Visible items:\n\n";
                        firsttime = true;
                    }
                    if (ob[i].name.Length + len > 77)
                    {
                        szRoomDescription += "\n";
                        len = 0;
                    }
                    szRoomDescription += ob[i].name + ".  ";
                    len += ob[i].name.Length + 3;
                }
            }
            firsttime = false;
            // Walks directions 0 to 5 and lists each whose exit is non-zero; exits opened later by
            // commands appear here because the banner is rebuilt after every command.
            for (k = 0; k <= (int)Directions.DOWN; k++)
            {
                if (p[cp].exit[k] != 0)
                {
                    if (!firsttime)
                    {
                        szRoomDescription += "\n\nObvious exits:";
                        firsttime = true;
                    }
                    szRoomDescription += " " + sz[k];
                }
            }
        }

        private void DrawContents(DrawingContext dc)
        {
            Point ptOrigPosInUserControlCoord;
            FormattedText ft;

            // Top-left corner of the input box in this control's coordinates; both the log and the
            // prompt are placed relative to it.
            ptOrigPosInUserControlCoord = textBox1.TranslatePoint(new Point(), this);
            ft = new FormattedText(szActionDescription,
                            System.Globalization.CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface("Verdana"),
                            12,
                            Brushes.Black);
            // The log is anchored by its bottom edge, 5 units above the input box, so new lines
            // push older ones upward; a tall log reaches past the top of the area.
            dc.DrawText(ft, new Point(5, ptOrigPosInUserControlCoord.Y - ft.Height - 5));

            ft = new FormattedText(szRoomDescription,
                            System.Globalization.CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            new Typeface("Verdana"),
                            12,
                            Brushes.Black);
            // Drawn after the log, this white strip covers any log lines that have reached the
            // top. Its height follows the banner text plus a 12-unit margin, and it spans a fixed
            // 2000 units.
            dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, 2000, ft.Height + 12));
            dc.DrawText(ft, new Point(5, 5));
            dc.DrawLine(new Pen(Brushes.Black, 1), new Point(0, ft.Height + 10), new Point(2000, ft.Height + 10));

            // The prompt is left out once the adventure is over, since adventure_over hides the
            // box.
            if (textBox1.Visibility == Visibility.Visible)
            {
                ft = new FormattedText("  ------> What now? ",
                                System.Globalization.CultureInfo.CurrentCulture,
                                FlowDirection.LeftToRight,
                                new Typeface("Verdana"),
                                12,
                                Brushes.Black);
                dc.DrawText(ft, new Point(5, ptOrigPosInUserControlCoord.Y + 4));
            }
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return acts here; the handler doesn't mark other keys as handled.
            if (e.Key == Key.Return)
            {
                string sz;
                int verb;
                NounType noun;

                sz = textBox1.Text;
                // A line that fails to parse has already put an error in the log and runs no
                // command, so the room banner stays as it was.
                if (input_command(sz, out verb, out noun))
                    do_command(verb, noun);
                // Clearing, trimming and invalidating happen whatever the parse result, so each
                // Return leaves an empty box and a redrawn screen.
                textBox1.Text = string.Empty;
                trim_action_text();
                this.InvalidateVisual();
            }
        }
        private bool input_command(string szCommand, out int verb, out NounType noun)
        {
            // Verbs are limited to 4 chars, so each of the strings must be <= 4 chars long.
            string[] verbNames = new string[]
            {
                "",
                "NORT", "N", "SOUT", "S", "EAST", "E", "WEST", "W", "UP", "U", "DOWN", "D", "GO", "GET", "TAKE", ".",
                "DROP", "PUT", "LOOK", "EXAM", "L", "INVE", "I", "FIRE",  "SHOO", 
                "BLAS", // Multiple words (BLAST OFF!)
                "SET", "KILL", "CLAP", "SNAP", "SAY", "SEAR",  "TIE", "RUB", "SCOR", "QUIT", "PICK", "KNOC", 
                "THRO",// Multiple words (THROW)
                "CROS", "HELP", "HIT", "P",
                "READ", // Multiple words (READ SIGN)
                "SAVE", "LOAD"
            };
            // Nouns are limited to 4 characters. So each of the strings must be <= 4 chars long.
            string[] nounNames = new string[]
            {
                "",
                "CANN", "DOOR", "BOOT", "CARP", "RUG", "MINE", "PICK", "SCIM",  "SWOR", "STON", "WALL", "PILE", "RUBB",
                "PHAS", "WRAI", "GUAR", "COIL", "ROPE", "GOLD", "CROW", "SLAV",
                "WOMA", "MAGI", "LAMP", "RUBY", "CHES", "JEWE", "DAY-", "NORT", "SOUT",
                "EAST", "WEST", "UP", "DOWN", "HAND", "FING", "INSC", "ACID", "VAT"
            };

            // Outputs are reset first, so a failed parse returns verb 0 and NounType.none;
            // verb_str and noun_str are kept in fields for the handlers' messages.
            verb = 0;
            noun = NounType.none;
            verb_str = string.Empty;
            noun_str = string.Empty;

            // The command is echoed into the log with the same prompt text that DrawContents shows
            // beside the box.
            szActionDescription += "  ------> What now? " + szCommand + "\n";

            int i;
            // The verb is everything before the first space. Example: "take  the rope" gives
            // verb_str "take", with i at 4.
            for (i = 0; (i < szCommand.Length) && (szCommand[i] != ' '); i++)
            {
                // Do nothing: find end of verb string
            }
            verb_str = szCommand.Substring(0, i);
            // The noun is looked for only when the verb ended before index 30; leading spaces are
            // skipped and the whole rest of the line becomes noun_str. Example: "take  the rope"
            // gives noun_str "the rope".
            if (i < 30)	// If not EOL
            {
                // Find start of noun string
                int j;
                for (j = i; (j < szCommand.Length) && (szCommand[j] == ' '); j++)
                {
                }
                // A line that holds only spaces after the verb leaves noun_str empty.
                if (j < szCommand.Length)
                    noun_str = szCommand.Substring(j);
            }


            // Find vebname
            string s = verb_str;
            if (s.Length > 4)
                s = s.Substring(0, 4);      // Limit to 4 characters
            s = s.ToUpper();            // Ignore case
            // The search starts at 1, so the empty entry at 0 is never matched, and the found
            // index is used directly as a Verbs value; verbNames and Verbs must stay in the same
            // order. Example: "Inventory" becomes "INVE", found at 22, which is Verbs.INVENTORY.
            // An empty line gives an empty verb, which matches nothing and is reported as unknown.
            for (i = 1; (i < verbNames.Length) && (s != verbNames[i]); i++)
            {
                // Do nothing: find index of verb in verbNames
            }
            if (i < verbNames.Length)
            {
                verb = i;       // Found it
            }
            else
            {
                szActionDescription = szActionDescription + "I don't know how to \"" + verb_str + "\" something.\n";
                return false;
            }

            // A missing noun is accepted here; handlers that need one reply through verb_what.
            if (noun_str != string.Empty)
            {
                // Find nounname
                s = noun_str;
                if (s.Length > 4)
                    s = s.Substring(0, 4);      // Limit to 4 characters
                s = s.ToUpper();			// Ignore case
                // Same search over nounNames, stepping the enum from 1 up to NounType.last, so
                // nounNames must follow NounType order. Only the first four characters count: "the
                // rope" becomes "THE ", which matches nothing, while "rope" matches ROPE.
                noun = NounType.none;
                noun++;
                for (; (noun < NounType.last) && (s != nounNames[(int)noun]); noun++)
                {
                }
                if (noun < NounType.last)
                {
                    // Found it
                }
                else
                {
                    szActionDescription = szActionDescription + "I don't know what \"" + noun_str + "\" is.\n";
                    return false;
                }
            }

            return true;        // All OK		
        }
        private void do_command(int verb, NounType noun)
        {
            // Each of the 46 Verbs values after ERROR has a case that calls its handler; synonyms
            // share a case, and P and READ reuse verb_drop and verb_look.
            switch (verb)
            {
                case (int)Verbs.NORTH:
                case (int)Verbs.N:
                    move_dir((int)Directions.NORTH);
                    break;
                case (int)Verbs.SOUTH:
                case (int)Verbs.S:
                    move_dir((int)Directions.SOUTH);
                    break;
                case (int)Verbs.EAST:
                case (int)Verbs.E:
                    move_dir((int)Directions.EAST);
                    break;
                case (int)Verbs.WEST:
                case (int)Verbs.W:
                    move_dir((int)Directions.WEST);
                    break;
                case (int)Verbs.UP:
                case (int)Verbs.U:
                    move_dir((int)Directions.UP);
                    break;
                case (int)Verbs.DOWN:
                case (int)Verbs.D:
                    move_dir((int)Directions.DOWN);
                    break;
                case (int)Verbs.GO:
                    verb_go(noun);
                    break;
                case (int)Verbs.GET:
                case (int)Verbs.TAKE:
                case (int)Verbs.DOT:
                    verb_take(noun);
                    break;
                case (int)Verbs.DROP:
                case (int)Verbs.PUT:
                    verb_drop(noun);
                    break;
                case (int)Verbs.LOOK:
                case (int)Verbs.EXAM:
                case (int)Verbs.L:
                    verb_look(noun);
                    break;
                case (int)Verbs.INVENTORY:
                case (int)Verbs.I:
                    verb_inventory();
                    break;
                case (int)Verbs.FIRE:
                    verb_fire(noun);
                    break;
                case (int)Verbs.SHOOT:
                case (int)Verbs.BLAST:
                    verb_shoot(noun);
                    break;
                case (int)Verbs.SET:
                    verb_set(noun);
                    break;
                case (int)Verbs.KILL:
                    verb_kill(noun);
                    break;
                case (int)Verbs.CLAP:
                    verb_clap();
                    break;
                case (int)Verbs.SNAP:
                    verb_snap();
                    break;
                case (int)Verbs.SAY:
                    verb_say(noun);
                    break;
                case (int)Verbs.SEARCH:
                    verb_search();
                    break;
                case (int)Verbs.TIE:
                    verb_tie();
                    break;
                case (int)Verbs.RUB:
                    verb_rub(noun);
                    break;
                case (int)Verbs.SCORE:
                    verb_score();
                    break;
                case (int)Verbs.QUIT:
                    verb_quit();
                    break;
                case (int)Verbs.PICK:
                    verb_pick();
                    break;
                case (int)Verbs.KNOCK:
                    verb_knock();
                    break;
                case (int)Verbs.THROW:
                    verb_throw(noun);
                    break;
                case (int)Verbs.CROSS:
                    verb_cross();
                    break;
                case (int)Verbs.HELP:
                    verb_help();
                    break;
                case (int)Verbs.HIT:
                    verb_hit(noun);
                    break;
                case (int)Verbs.P:
                    verb_drop(noun);
                    break;
                case (int)Verbs.READ:
                    verb_look(noun);
                    break;
                case (int)Verbs.SAVE:
                    verb_save();
                    break;
                case (int)Verbs.LOAD:
                    verb_load();
                    break;
            }

            // The banner is rebuilt after every command, including those that moved the player,
            // changed exits or ended the game.
            show_room();
        }

        private void move_dir(int direc)
        {
            // Checks run in order: missing exit, guard, then the steps. The guard blocks only
            // north, and only while its object is in the current room; in the starting layout it
            // stands in room 14, whose north exit leads to the vat side, room 15.
            if (p[cp].exit[direc] == 0)
            {
                szActionDescription += "There is no way to go that direction.\n";
                return;
            }
            if ((ob[(int)Objects.GUARD].room == cp) && (direc == (int)Directions.NORTH))
            {
                szActionDescription += "The guard will not let you pass!\n";
                return;
            }
            // The boots must be carried to go down the steps, not just be in the same room.
            if ((cp == (int)Rooms.STEPS) && (direc == (int)Directions.DOWN) && (ob[(int)Objects.BOOTS].room != (int)Rooms.INVENTORY))
            {
                // Death shows the score and ends the game, leaving cp unchanged.
                szActionDescription += "You slipped on the steps!  You fell & broke your neck!\nYou're dead!\n";
                show_score();
                adventure_over();
                return;
            }
            // The move itself: cp becomes the room number stored in that exit.
            cp = p[cp].exit[direc];
            szActionDescription += "Ok\n";
        }

        private void verb_what()
        {
            // Echoes the verb as the player typed it, such as "get what?".
            szActionDescription = szActionDescription + verb_str + " what?\n";
        }

        // return 0 if noun isn't a valid defined object
        int MapNounToObject(NounType noun, int room)
        {
            // Callers index ob with the result, so the 0 returned for other nouns lands on the
            // placeholder entry, set up in room 0, and fails the callers' room checks. The room
            // argument only decides between the two cannons and between the two women.
            switch (noun)
            {
                // Two cannon objects share the noun CANN: the loaded one is returned when it is in
                // the given room, otherwise the empty one.
                case NounType.CANN:
                    if (ob[(int)Objects.CANNON].room == room)
                        return (int)Objects.CANNON;
                    else
                        return (int)Objects.EMPCAN;
                case NounType.DOOR: return (int)Objects.DOOR;
                case NounType.BOOT: return (int)Objects.BOOTS;
                case NounType.CARP:
                case NounType.RUG: return (int)Objects.CARPET;
                case NounType.MINE:
                case NounType.PICK: return (int)Objects.PICK;
                case NounType.SCIM:
                case NounType.SWOR: return (int)Objects.SCIMITAR;
                case NounType.STON:
                case NounType.WALL: return (int)Objects.STONEWALL;
                case NounType.PILE:
                case NounType.RUBB: return (int)Objects.RUBBLE;
                case NounType.PHAS: return (int)Objects.PHASER;
                case NounType.WRAI:
                case NounType.GUAR: return (int)Objects.GUARD;
                case NounType.COIL:
                case NounType.ROPE: return (int)Objects.ROPE;
                case NounType.GOLD:
                case NounType.CROW: return (int)Objects.CROWN;
                case NounType.SLAV:
                case NounType.WOMA:
                    // The same nouns name the awake and the stunned woman; the awake one wins when
                    // it is in the given room, otherwise the stunned one is returned.
                    if (ob[(int)Objects.LADY].room == room)
                        return (int)Objects.LADY;
                    else
                        return (int)Objects.ASLEEP;
                case NounType.MAGI:
                case NounType.LAMP: return (int)Objects.LAMP;
                case NounType.RUBY: return (int)Objects.RUBY;
                case NounType.CHES:
                case NounType.JEWE: return (int)Objects.JEWELS;
                default:
                    return 0;
            }
         }

        private void verb_take(NounType noun)
        {
            int obj;

            if (noun == NounType.none)
            {
                verb_what();
            }
            else if ((noun == NounType.CANN) || (noun == NounType.DOOR) || (noun == NounType.STON) ||
                     (noun == NounType.WALL) || (noun == NounType.PILE) || (noun == NounType.RUBB) ||
                     (noun == NounType.WRAI) || (noun == NounType.GUAR) || (noun == NounType.SLAV) ||
                     (noun == NounType.WOMA) || (noun > NounType.FING))
            {
                // Fixed scenery, the guard, the woman, and nouns after FING (the inscription, acid
                // and vat) can't be taken; this test runs before the DAY_hyphen..FING range below.
                szActionDescription += "It's beyond your power to do that.\n";
            }
            else if ((noun >= NounType.DAY_hyphen) && (noun <= NounType.FING))
            {
                // Words that are not objects at all: the spoken word, the direction names, HAND
                // and FING.
                szActionDescription += "I don't get it.\n";
            }
            else
            {
                int cobs;
                int i;

                // Counts carried objects, and the take is refused once more than six are held.
                // Example: holding six, a take succeeds and makes seven; the next take is refused.
                cobs = 0;
                for (i = 1; i < (int)Objects.N_OBS; ++i)
                {
                    if (ob[i].room == (int)Rooms.INVENTORY)
                        ++cobs;
                }
                if (cobs > 6)
                {
                    szActionDescription += "You are currently holding too much. Try: INVENTORY\n";
                }
                else
                {
                    // The room check rejects both absent objects and ones already carried, since
                    // carried objects have room 23, which is not a place in p.
                    obj = MapNounToObject(noun, cp);
                    if (ob[obj].room != cp)
                    {
                        szActionDescription += "You don't see it here.\n";
                    }
                    else
                    {
                        szActionDescription += "Ok\n";
                        ob[obj].room = (int)Rooms.INVENTORY;
                        // The partner of a tied pair is moved to the inventory from wherever it
                        // is, and it is not counted against the carry limit above.
                        if ((obj == (int)Objects.PICK) && (tiedRopeState == TiedRopeState.Tied))
                        {
                            // Taking the pick also takes the rope.
                            ob[(int)Objects.ROPE].room = (int)Rooms.INVENTORY;
                        }
                        else if ((obj == (int)Objects.ROPE) && (tiedRopeState == TiedRopeState.Tied))
                        {
                            // Taking the rope also takes the pick.
                            ob[(int)Objects.PICK].room = (int)Rooms.INVENTORY;
                        }
                    }
                }
            }
        }

        private void verb_inventory()
        {
            bool first = false;
            szActionDescription += "You are currently holding the following:\n";
            int len = 0;
            // Starts at 0, unlike show_room, and wraps lines at 77 characters in the same way.
            for (int k = 0; k < ob.Length; k++)
            {
                if (ob[k].room == (int)Rooms.INVENTORY)
                {
                    first = true;
                    if (ob[k].name.Length + len > 77)
                    {
                        szActionDescription += "\n";
                        len = 0;
                    }
                    szActionDescription = szActionDescription + ob[k].name + ".  ";
                    len += ob[k].name.Length + 3;
                }
            }
            // With nothing carried, "Nothing at all" has no newline of its own and is ended by the
            // newline appended at the end.
            if (!first)
            {
                szActionDescription += "Nothing at all";
            }
            // The tied note depends on the pick being carried, not the rope.
            if ((ob[(int)Objects.PICK].room == (int)Rooms.INVENTORY) && (tiedRopeState == TiedRopeState.Tied))
            {
                szActionDescription += "(The rope is tied to the pick.)\n";
            }
            szActionDescription += "\n";
        }

        private void verb_drop(NounType noun)
        {
            int obj;

            if (noun == NounType.none)
            {
                verb_what();
            }
            else
            {
                // Looks up the object as if the player stood in the inventory room, so for CANN
                // and SLAV/WOMA the carried variant is chosen. Nouns with no object map to entry 0
                // and get "You aren't holding it."
                obj = MapNounToObject(noun, (int)Rooms.INVENTORY);
                if (ob[obj].room != (int)Rooms.INVENTORY)
                {
                    szActionDescription += "You aren't holding it.\n";
                    return;
                }
                szActionDescription += "Ok\n";
                // A dropped object goes into the current room; dropping a treasure in room 6 is
                // what show_score counts.
                ob[obj].room = cp;

                // A tied partner follows into the same room.
                if ((obj == (int)Objects.PICK) && (tiedRopeState == TiedRopeState.Tied))
                {
                    ob[(int)Objects.ROPE].room = cp;
                }
                else if ((obj == (int)Objects.ROPE) && (tiedRopeState == TiedRopeState.Tied))
                {
                    ob[(int)Objects.PICK].room = cp;
                }
            }
        }

        private void verb_look(NounType noun)
        {
            // Only the cannon, carpet, inscription and phaser have descriptions; any other noun,
            // present or not, gets "You see nothing special."
            switch (noun)
            {
                case NounType.none:
                    verb_what();
                    break;
                case NounType.CANN:
                    // The loaded cannon is checked first; when only the empty one is here it gets
                    // the plain reply.
                    if (ob[(int)Objects.CANNON].room != cp)
                    {
                        if (ob[(int)Objects.EMPCAN].room == cp)
                            szActionDescription += "You see nothing special.\n";
                        else
                            szActionDescription += "You don't see it here.\n";
                    }
                    else
                        szActionDescription += "It seems to be aimed at the palace.\n";
                    break;
                case NounType.CARP:
                case NounType.RUG:
                    // The carpet's text can be read while carrying it or while it lies here, and
                    // it hints at the CLAP and SNAP verbs.
                    if ((ob[(int)Objects.CARPET].room != (int)Rooms.INVENTORY) && (ob[(int)Objects.CARPET].room != cp))
                        szActionDescription += "You don't see it here.\n";
                    else
                        szActionDescription += "It says \"Clap for up, snap for down\".\n";
                    break;
                case NounType.INSC:
                    // The inscription is not an object; it belongs to room 5 (Rooms.INS).
                    if (cp != (int)Rooms.INS)
                        szActionDescription += "You don't see it here.\n";
                    else
                        szActionDescription += "It says \"Day-oh!\"\n";
                    break;
                case NounType.PHAS:
                    if ((ob[(int)Objects.PHASER].room != (int)Rooms.INVENTORY) && ob[(int)Objects.PHASER].room != cp)
                        szActionDescription += "You don't see it here.\n";
                    else
                    {
                        szActionDescription += "It is set on ";
                        if (phaserSetting == PhaserSetting.Blast)
                            szActionDescription += "blast.\n";
                        else
                            szActionDescription += "stun.\n";
                    }
                    break;
                default:
                    szActionDescription += "You see nothing special.\n";
                    break;
            }
        }

        private void verb_say(NounType noun)
        {
            // Only the DAY- noun, from words beginning "day-" such as "day-oh", has an effect, and
            // only in rooms 5, 7, 11 and 22; the move prints no message of its own, as the rebuilt
            // banner shows the new room.
            if (noun == NounType.none)
            {
                verb_what();
            }
            else if (noun !=NounType.DAY_hyphen)
            {
                // Any other recognised noun is echoed back as typed; unrecognised words never
                // reach this point, since input_command rejects them.
                szActionDescription = szActionDescription + "Ok: \"" + noun_str + ".\"\n";
            }
            else
            {
                // Saying the word swaps between the pairs NOWHERE/STEPS and INS/ROUGH.
                if (cp == (int)Rooms.NOWHERE)
                    cp = (int)Rooms.STEPS;
                else if (cp == (int)Rooms.STEPS)
                    cp = (int)Rooms.NOWHERE;
                else if (cp == (int)Rooms.INS)
                    cp = (int)Rooms.ROUGH;
                else if (cp == (int)Rooms.ROUGH)
                    cp = (int)Rooms.INS;
                else
                    szActionDescription += "Nothing happened.\n";
            }
        }

        private void verb_pick()
        {
            // Picking needs the pick carried and the stone wall in the current room; the wall
            // starts in room 9, the end of a passageway.
            if (ob[(int)Objects.PICK].room != (int)Rooms.INVENTORY)
            {
                szActionDescription += "You don't have anything to pick with!\n";
            }
            else if (ob[(int)Objects.STONEWALL].room != cp)
            {
                szActionDescription += "You didn't get anywhere.\n";
            }
            else
            {
                szActionDescription += "You made a hole in the wall, you clamber through it, and it promptly refills\nwith broken bits of rubble.\n";
                // The wall is taken out of play, and the player lands in room 12 (TF), which
                // starts with no exits until the rubble is blasted.
                ob[(int)Objects.STONEWALL].room = (int)Rooms.NONE;
                cp = (int)Rooms.TF;
            }
        }

        private void verb_set(NounType noun)
        {
            if (noun == NounType.none)
            {
                verb_what();
            }
            else if (noun != NounType.PHAS)
            {
                // noun_str is echoed as typed, so the reply repeats the player's word.
                szActionDescription = szActionDescription + "How can you set a " + noun_str + "?!?\n";
            }
            else if ((ob[(int)Objects.PHASER].room != (int)Rooms.INVENTORY) && ob[(int)Objects.PHASER].room != cp)
            {
                szActionDescription += "You don't seet it here.\n";
            }
            else
            {
                // The dialog starts from the current setting, and whatever Setting holds after it
                // closes is kept; the ShowDialog result is not checked.
                SetPhaserDialog setPhaserDialog = new SetPhaserDialog();
                setPhaserDialog.Setting = phaserSetting;
                setPhaserDialog.ShowDialog();
                phaserSetting = setPhaserDialog.Setting;
                szActionDescription += "The phaser is now set on ";
                if (phaserSetting == PhaserSetting.Blast)
                    szActionDescription += "blast.\n";
                else
                    szActionDescription += "stun.\n";
            }
        }

        private void verb_fire(NounType noun)
        {
            if (noun == NounType.none)
            {
                verb_what();
            }
            else if (noun == NounType.PHAS)
            {
                szActionDescription += "Try: Shoot something.\n";
            }
            else if (noun != NounType.CANN)
            {
                szActionDescription += "It's \"fire\"-proof!\n";
            }
            else if (ob[(int)Objects.EMPCAN].room == cp)
            {
				// Having the empty cannon here means the loaded one has already been fired.
				szActionDescription += "It's already been fired.\n";
			}
            else if (ob[(int)Objects.CANNON].room != cp)
            {
                szActionDescription += "You don't see it here.\n";
            }
            else
            {
                szActionDescription += "Boom!\n";
                // Firing swaps the loaded cannon for the empty one in the same room and opens the
                // east exit of room 20 into room 21, the secret treasure room; that exit is one of
                // the five written by verb_save.
                ob[(int)Objects.CANNON].room = (int)Rooms.NONE;
                ob[(int)Objects.EMPCAN].room = cp;
                p[(int)Rooms.SWLIGHT].exit[(int)Directions.EAST] = (int)Rooms.TR;
                szActionDescription += "It seems to have ruptured part of the palace.\n";
            }
        }

        private void verb_snap()
        {
            // Without the carpet, snapping only prints "Ok". With it, room 13 sends the player to
            // 12, and elsewhere any down exit is taken directly, without move_dir's guard and
            // boots checks; from room 22 this reaches room 6 without boots.
            if (ob[(int)Objects.CARPET].room != (int)Rooms.INVENTORY)
            {
                szActionDescription += "Ok\n";
            }
            else if (cp == (int)Rooms.TC)
            {
                cp = (int)Rooms.TF;
                szActionDescription += "You are carried down the shaft...\n";
            }
            else if (p[cp].exit[(int)Directions.DOWN] != 0)
            {
                cp = p[cp].exit[(int)Directions.DOWN];
            }
            else
            {
                szActionDescription += "You settle down on the floor.\n";
            }
        }

        private void verb_go(NounType noun)
        {
            // Directions (recycled from MOVE_DIR)
            switch (noun)
            {
                case NounType.none:
                    szActionDescription += "Go where?\n";
                    break;
                case NounType.NORT:
                case NounType.SOUT:
                case NounType.EAST:
                case NounType.WEST:
                case NounType.UP:
                case NounType.DOWN:
                    // The six direction nouns follow the same order as Directions, so subtracting
                    // NORT gives the direction index. Example: DOWN is 34 and NORT is 29, giving
                    // 5, which is Directions.DOWN.
                    move_dir((int)(noun - (int)NounType.NORT));
                    break;
                case NounType.ACID:
                case NounType.VAT:
                    // Walking into the acid kills only from either side of the vat, rooms 15 and
                    // 16; elsewhere the vat isn't seen.
                    if ((cp != (int)Rooms.VAT1) && (cp != (int)Rooms.VAT2))
                    {
                        szActionDescription += "You don't see it here.\n";
                    }
                    else
                    {
                        szActionDescription += "The acid dissolved you!\nYou're dead!\n";
                        show_score();
                        adventure_over();
                    }
                    break;
                default:
                    szActionDescription += "It's beyond your power to do that.\n";
                    break;
            }
        }

        private void verb_clap()
        {
            // Mirror of verb_snap: without the carpet only "Ok" is printed; with it, room 12 leads
            // up to 13, and elsewhere any up exit is taken directly, without move_dir's checks.
            if (ob[(int)Objects.CARPET].room != (int)Rooms.INVENTORY)
            {
                szActionDescription += "Ok\n";
            }
            else if (cp == (int)Rooms.TF)
            {
                cp = (int)Rooms.TC;
                szActionDescription += "You are carried up the shaft...\n";
            }
            else if (p[cp].exit[(int)Directions.UP] != 0)
            {
                cp = p[cp].exit[(int)Directions.UP];
            }
            else
            {
                szActionDescription += "Nothing up from here!\n";
            }
        }

        private void verb_kill(NounType noun)
        {
            if (noun == NounType.none)
            {
                verb_what();
            }
            else if ((noun != NounType.WRAI) && (noun != NounType.GUAR))
            {
                szActionDescription = szActionDescription + "Aw, c'mon, why would you want to kill a " + noun_str + "?!?\n";
            }
            else if (ob[(int)Objects.GUARD].room != cp)
            {
                szActionDescription += "You don't see it here.\n";
            }
            else
            {
                // The weapon is asked for in a separate prompt, and only its first four letters,
                // uppercased, are compared. A reply shorter than four characters fails before
                // Substring is reached, which would otherwise throw.
                WithWhatPrompt prompt = new WithWhatPrompt();
                prompt.PromptText = "Using what?";
                prompt.ShowDialog();
                if ((prompt.Response.Length < 4) ||
                    ((prompt.Response.ToUpper().Substring(0, 4) != "SWOR") &&
                     (prompt.Response.ToUpper().Substring(0, 4) != "SCIM")))
                {
                    szActionDescription += "Sorry, it didn't work!\n";
                }
                else if (ob[(int)Objects.SCIMITAR].room != (int)Rooms.INVENTORY)
                {
                    // The right word is not enough; the scimitar must also be carried.
                    szActionDescription += "You don't have one!\n";
                }
                else
                {
                    szActionDescription += "It's gone and dead!\n";
                    // With the guard out of play, move_dir stops blocking north in room 14.
                    ob[(int)Objects.GUARD].room = (int)Rooms.NONE;
                }
            }
        }

        private void verb_throw(NounType noun)
        {
            // Throwing acts only when the rope is tied, the player is in room 15 and the noun
            // names the rope or the pick; both then leave play and the vat can be crossed. In
            // every other case it behaves exactly like DROP.
            if ((tiedRopeState == TiedRopeState.Tied) &&
                (cp == (int)Rooms.VAT1) &&
                ((noun == NounType.COIL) || (noun == NounType.ROPE) || (noun == NounType.MINE) || (noun == NounType.PICK)))
            {
                szActionDescription += "The rope and pick are gone, but now bridge the vat of acid.\n";
                tiedRopeState = TiedRopeState.Bridge;
                ob[(int)Objects.ROPE].room = (int)Rooms.NONE;
                ob[(int)Objects.PICK].room = (int)Rooms.NONE;
            }
            else
            {
                verb_drop(noun);
            }
        }

        private void verb_search()
        {
            // Only room 17 hides something, and once its east exit is open a second search finds
            // nothing. The new exit leads to room 18, whose west exit already leads back.
            if ((cp != (int)Rooms.GBACK) || (p[cp].exit[(int)Directions.EAST] != 0))
            {
                szActionDescription += "You found nothing.\n";
            }
            else
            {
                szActionDescription += "You found a passage.\n";
                p[cp].exit[(int)Directions.EAST] = (int)Rooms.BACK;
            }
        }

        private void verb_shoot(NounType noun)
        {
            if (noun == NounType.none)
            {
                verb_what();
            }
            else if (noun == NounType.CANN)
            {
                // Shooting the cannon is redirected to FIRE before the phaser is checked; every
                // case after that needs the phaser carried.
                szActionDescription += "Try: Fire cannon.\n";
            }
            else if (ob[(int)Objects.PHASER].room != (int)Rooms.INVENTORY)
            {
                szActionDescription += "You don't have anything to shoot with!\n";
            }
            else if ((noun == NounType.PILE) || (noun == NounType.RUBB))
            {
                if (ob[(int)Objects.RUBBLE].room != cp)
                {
                    szActionDescription += "You don't see it here.\n";
                }
                else
                {
                    // Stun does nothing to the rubble. Blast removes it and links rooms 12 and 9
                    // both ways: 12 north to 9 and 9 south to 12.
                    if (phaserSetting != PhaserSetting.Blast)
                    {
                        szActionDescription += "Nothing happened.\n";
                    }
                    else
                    {
                        szActionDescription += "You destroyed it!\n";
                        ob[(int)Objects.RUBBLE].room = (int)Rooms.NONE;
                        p[cp].exit[(int)Directions.NORTH] = (int)Rooms.EGEND;
                        p[(int)Rooms.EGEND].exit[(int)Directions.SOUTH] = (int)Rooms.TF;
                    }
                }
            }
            else if ((noun != NounType.SLAV) && (noun != NounType.WOMA))
            {
                // Shooting any other noun with the phaser has no effect.
                szActionDescription += "Nothing happened.\n";
            }
            else if (ob[(int)Objects.ASLEEP].room == cp)
            {
                // Checked before looking for the awake woman, so shooting an already stunned woman
                // is refused.
                szActionDescription += "It's already been done.\n";
            }
            else if (ob[(int)Objects.LADY].room != cp)
            {
                szActionDescription += "You don't see it here.\n";
            }
            else
            {
                // Blast takes the woman out of play; stun replaces her with the stunned woman in
                // the same room, whom verb_hit can question.
                if (phaserSetting == PhaserSetting.Blast)
                {
                    szActionDescription += "You blasted her out of existence!\n";
                    ob[(int)Objects.LADY].room = (int)Rooms.NONE;
                }
                else
                {
                    szActionDescription += "She's stunned!\n";
                    ob[(int)Objects.LADY].room = (int)Rooms.NONE;
                    ob[(int)Objects.ASLEEP].room = cp;
                }
            }
        }

        private void verb_rub(NounType noun)
        {
            if (noun == NounType.none)
            {
                verb_what();
            }
            else if ((noun != NounType.MAGI) && (noun != NounType.LAMP))
            {
                szActionDescription += "Nothing happened.\n";
            }
            else if (ob[(int)Objects.LAMP].room != (int)Rooms.INVENTORY)
            {
                szActionDescription += "You don't have a lamp!\n";
            }
            else if (cp == (int)Rooms.BACK)
            {
                // The lamp moves the player between rooms 18 and 19, in either direction; in any
                // other room, or with the lamp not carried, nothing happens.
                cp = (int)Rooms.TH;
            }
            else if (cp == (int)Rooms.TH)
            {
                cp = (int)Rooms.BACK;
            }
            else
            {
                szActionDescription += "Nothing happened.\n";
            }
        }

        private void verb_score()
        {
            // show_score is also run at each death and by quit, and a full score here ends the
            // game as a win.
            show_score();
        }

        private void verb_cross()
        {
            // Crossing needs the Bridge state from verb_throw, and without it the player dies.
            // With it the player switches between rooms 15 and 16, and the bridge stays for later
            // crossings.
            if ((cp != (int)Rooms.VAT1) && (cp != (int)Rooms.VAT2))
            {
                szActionDescription += "There's nothing here to cross!\n";
            }
            else if (tiedRopeState != TiedRopeState.Bridge)
            {
                szActionDescription += "You didn't make it!  You're dissolved!\n";
                show_score();
                adventure_over();
            }
            else
            {
                szActionDescription += "You are a little shaky on tightrope walking, but you make it.\n";
                if (cp == (int)Rooms.VAT2)
                    cp = (int)Rooms.VAT1;
                else
                    cp = (int)Rooms.VAT2;
            }
        }

        private void verb_help()
        {
            // The hint is given only where the door stands, room 3 at the start, until knocking
            // removes it.
            if (ob[(int)Objects.DOOR].room == cp)
            {
                szActionDescription += "What do you do at a neighbor's door?\n";
            }
            else
            {
                szActionDescription += "Help yourself!\n";
            }
        }

        private void verb_tie()
        {
            // Once the rope has become the bridge it is out of play, so tying then reports nothing
            // to tie.
            if (ob[(int)Objects.ROPE].room != (int)Rooms.INVENTORY)
            {
                szActionDescription += "You have nothing to tie!\n";
            }
            else if (tiedRopeState == TiedRopeState.Tied)
            {
                szActionDescription += "The rope is already tied to the miner's pick.\n";
            }
            else
            {
                WithWhatPrompt prompt = new WithWhatPrompt();
                prompt.PromptText = "To what?";
                prompt.ShowDialog();
                // Same four-letter check as verb_kill, here for MINE or PICK; the pick must also
                // be carried.
                if ((prompt.Response.Length < 4) ||
                    ((prompt.Response.ToUpper().Substring(0, 4) != "MINE") &&
                     (prompt.Response.ToUpper().Substring(0, 4) != "PICK")))
                {
                    szActionDescription += "It didn't work!\n";
                }
                else if (ob[(int)Objects.PICK].room != (int)Rooms.INVENTORY)
                {
                    szActionDescription += "You aren't carrying it!\n";
                }
                else
                {
                    szActionDescription += "Ok.\n";
                    tiedRopeState = TiedRopeState.Tied;
                }
            }
        }

        private void verb_knock()
        {
            if (ob[(int)Objects.DOOR].room != cp)
            {
                szActionDescription += "There is nothing to knock on.\n";
            }
            else
            {
                szActionDescription += "Creeeeeeeek!\n";
                // Knocking removes the door and sets the current room's south exit to the foyer,
                // room 4; with the door in its starting room, that is room 3.
                ob[(int)Objects.DOOR].room = (int)Rooms.NONE;
                p[cp].exit[(int)Directions.SOUTH] = (int)Rooms.FYCLOSED;
            }
        }

        private void verb_hit(NounType noun)
        {
            if (noun == NounType.none)
            {
                verb_what();
            }
            else if ((noun != NounType.SLAV) && (noun != NounType.WOMA))
            {
                szActionDescription = szActionDescription + "Can't hit a " + noun_str + "!\n";
            }
            else if (ob[(int)Objects.LADY].room == cp)
            {
                // Hitting the awake woman only gets a complaint; the stunned one, found here,
                // gives the hint.
                szActionDescription += "She says, \"Ouch!\"\n";
            }
            else if (ob[(int)Objects.ASLEEP].room != cp)
            {
                szActionDescription += "You don't see it here.\n";
            }
            else
            {
                szActionDescription += "She is in a state of hypnosis.  She tells you that there is a secret passage\nnearby, and you must find it.  She suddenly slips back into a coma once more.\n";
            }
        }

        internal void verb_save()
        {
            // Saving does nothing once the game is over, since the input box is hidden then.
            if (textBox1.Visibility != Visibility.Visible)
            {
                return;
            }

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".sav";
            dlg.Filter = "Save files (.sav)|*.sav";
            Nullable<bool> result = dlg.ShowDialog();

            // ShowDialog returns a nullable bool, and only an explicit true means a file was
            // chosen.
            if (result.HasValue && result.Value == true)
            {
                // Save document
                string filename;
                System.IO.StreamWriter writer;
                int i;

                filename = dlg.FileName;
                try
                {
                    writer = new System.IO.StreamWriter(filename); // open for writing
                }
                catch (Exception exp)
                {
                    szActionDescription += "Error creating file \"" + filename + "\":\n" + exp.Message + "\n";
                    return;
                }
                // File layout, one integer per line: the room of each of the 19 objects including
                // entry 0, then five exits, then cp, the rope state and the phaser setting, 27
                // lines in all. verb_load reads them back in exactly this order.
                for (i = 0; i < ob.Length; i++)
                {
                    writer.WriteLine(ob[i].room);                  // each room as a separate line
                }
                // These five are the exits changed by verb_search, verb_fire, verb_shoot (two of
                // them) and verb_knock.
                writer.WriteLine(p[(int)Rooms.GBACK].exit[(int)Directions.EAST]);
                writer.WriteLine(p[(int)Rooms.SWLIGHT].exit[(int)Directions.EAST]);
                writer.WriteLine(p[(int)Rooms.TF].exit[(int)Directions.NORTH]);
                writer.WriteLine(p[(int)Rooms.EGEND].exit[(int)Directions.SOUTH]);
                writer.WriteLine(p[(int)Rooms.DOOR].exit[(int)Directions.SOUTH]);
                writer.WriteLine(cp);
                // Both enums are stored as their integer values, so changing their order changes
                // what saved numbers mean.
                writer.WriteLine((int)tiedRopeState);
                writer.WriteLine((int)phaserSetting);

                writer.Flush();
                writer.Close();
            }
        }
        
        internal void LoadGame()
        {
            // Loading after the game has ended brings the input box back and re-enables the
            // owner's save menu item; in a live game the box is already visible. The banner and
            // screen are refreshed whatever the outcome.
            if (verb_load() && (textBox1.Visibility != Visibility.Visible))
            {
                textBox1.Visibility = Visibility.Visible;
                textBox1.Focus();
                if (owner != null)
                {
                    owner.EnableSaveGameMenuItem(true);
                }
            }
            show_room();
            this.InvalidateVisual();
        }

        private bool verb_load()
        {

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".sav";
            dlg.Filter = "Save files (.sav)|*.sav";

            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();

            if (result.HasValue && result.Value == true)
            {
                // Open document 
                string filename;
                System.IO.StreamReader reader;
                string sz;
                int i;

                filename = dlg.FileName;
                try
                {
                    // If the file can't be opened, the game state is left untouched.
                    reader = new System.IO.StreamReader(filename); // open for reading
                }
                catch (Exception exp)
                {
                    szActionDescription += "Could not open \"" + filename + "\":\n" + exp.Message + "\n";
                    return false;
                }
                try
                {
                    // Reads in the order verb_save wrote. Int32.Parse throws when ReadLine returns
                    // null at the end of the file or when a line is not a number, and either case
                    // lands in the catch below.
                    for (i = 0; i < ob.Length; i++)
                    {
                        sz = reader.ReadLine();            // each room as a separate line
                        ob[i].room = Int32.Parse(sz);
                    }
                    sz = reader.ReadLine();
                    p[(int)Rooms.GBACK].exit[(int)Directions.EAST] = Int32.Parse(sz);
                    sz = reader.ReadLine();
                    p[(int)Rooms.SWLIGHT].exit[(int)Directions.EAST] = Int32.Parse(sz);
                    sz = reader.ReadLine();
                    p[(int)Rooms.TF].exit[(int)Directions.NORTH] = Int32.Parse(sz);
                    sz = reader.ReadLine();
                    p[(int)Rooms.EGEND].exit[(int)Directions.SOUTH] = Int32.Parse(sz);
                    sz = reader.ReadLine();
                    p[(int)Rooms.DOOR].exit[(int)Directions.SOUTH] = Int32.Parse(sz);
                    sz = reader.ReadLine();
                    cp = Int32.Parse(sz);
                    sz = reader.ReadLine();
                    tiedRopeState = (TiedRopeState)Int32.Parse(sz);
                    sz = reader.ReadLine();
                    phaserSetting = (PhaserSetting)Int32.Parse(sz);

                    reader.Close();
                }
                catch (Exception exp)
                {
                    // Values read before the failure stay in place, and the game is then ended.
                    reader.Close();
                    szActionDescription += "Error reading \"" + filename + "\":\n" +  exp.Message + "\n";
                    adventure_over();
                    return false;
                }
                return true;    // Successful load
            }
           
            // Cancelling the dialog returns false and changes nothing; the LOAD command calls this
            // directly and ignores the result.
            return false;       // Failed to load.
        }
        private void verb_quit()
        {
            szActionDescription += "Coward!\n";
            show_score();
            // With all six treasures scored, show_score has already ended the adventure as a win.
            if (textBox1.Visibility != Visibility.Visible)
            {
                return;
            }
            // Otherwise the game ends as a loss after the score is shown.
            szActionDescription += "and didn't have TIME to win!\n\n";
            adventure_over();
        }

        private void show_score()
        {
            int NoScore = 0;

            // Counts the six treasures lying in room 6, the score room; carried treasures don't
            // count.
            if (ob[(int)Objects.CARPET].room == (int)Rooms.POINTS)
                ++NoScore;
            if (ob[(int)Objects.PHASER].room == (int)Rooms.POINTS)
                ++NoScore;
            if (ob[(int)Objects.CROWN].room == (int)Rooms.POINTS)
                ++NoScore;
            if (ob[(int)Objects.LAMP].room == (int)Rooms.POINTS)
                ++NoScore;
            if (ob[(int)Objects.RUBY].room == (int)Rooms.POINTS)
                ++NoScore;
            if (ob[(int)Objects.JEWELS].room == (int)Rooms.POINTS)
                ++NoScore;

            szActionDescription += "You scored " + NoScore + " treasures. That rates: ";
            // Integer percentage, rounded down: 4 treasures give 400 / 6 = 66.
            szActionDescription += ((NoScore * 100) / 6) + " percent.\n";

            if (NoScore == 6)
            {
                szActionDescription += "Congratulations!  You've really done it this time!\n";
                // A full score ends the game at once, even in the middle of a death or quit
                // message; later adventure_over calls then do nothing.
                adventure_over();
            }
        }

        private void adventure_over()
        {
            // Already ended, as when show_score has ended a won game just before a death.
            if (textBox1.Visibility != Visibility.Visible)
            {
                return;
            }
            szActionDescription += "\nThe adventure is now over.\n";
            // The hidden box is the game-over flag checked by verb_save, verb_quit, LoadGame and
            // DrawContents, and no further commands can be typed.
            textBox1.Visibility = Visibility.Hidden;
            if (owner != null)
            {
                owner.EnableSaveGameMenuItem(false);
            }
        }

        /// <summary>
        /// Values must stay in the same order as verbNames in input_command, whose indices are
        /// taken directly as Verbs values.
        /// </summary>
        enum Verbs : int
        {
            ERROR = 0,
            NORTH,   //   1
            N,
            SOUTH,
            S,
            EAST,
            E,
            WEST,
            W,
            UP,
            U,
            DOWN,
            D,
            GO,
            GET,
            TAKE,
            DOT,
            DROP,
            PUT,
            LOOK,
            EXAM,
            L,
            INVENTORY,
            I,
            FIRE,
            SHOOT,
            BLAST,
            SET,
            KILL,
            CLAP,
            SNAP,
            SAY,
            SEARCH,
            TIE,
            RUB,
            SCORE,
            QUIT,
            PICK,
            KNOCK,
            THROW,
            CROSS,
            HELP,
            HIT,
            P,
            READ,
            SAVE,
            LOAD
        };

        /// <summary>
        /// Indices into place.exit and into show_room's direction names; verb_go relies on
        /// NounType's NORT..DOWN following the same order.
        /// </summary>
        enum Directions : int
        {
            NORTH = 0,
            SOUTH,
            EAST,
            WEST,
            UP,
            DOWN
        };

        /// <summary>
        /// Order must match nounNames. verb_take relies on the range DAY_hyphen..FING and on the
        /// values after FING, and last bounds the noun search.
        /// </summary>
        enum NounType: int
        {
            none = 0,		// 0
            CANN,			// 1
            DOOR,			// 2
            BOOT,			// 3
            CARP,			// 4
            RUG,
            MINE,			// 6
            PICK,
            SCIM,
            SWOR,
            STON,
            WALL,
            PILE,			// 12
            RUBB,
            PHAS,			// 14
            WRAI,
            GUAR,
            COIL,
            ROPE,
            GOLD,
            CROW,
            SLAV,
            WOMA,
            MAGI,
            LAMP,
            RUBY,
            CHES,
            JEWE,
            DAY_hyphen,  // hack because enums in c# can't contain a dash
            NORT,	// 29
            SOUT,
            EAST,
            WEST,
            UP,
            DOWN,
            HAND,	// 35
            FING,
            INSC,
            ACID,
            VAT,
            last
        };

        /// <summary>
        /// Values 1 to 22 index p. NONE (0) doubles as the out-of-play room, POINTS (6) is the
        /// score room, and INVENTORY is 23, one past the table.
        /// </summary>
        enum Rooms : int
        {
            NONE = 0,
            ENTRANCE,
            LEDGE,
            DOOR,
            FYCLOSED,
            INS,
            POINTS,
            ROUGH,
            SDARK,
            EGEND,
            WEAPONS,
            NOWHERE,
            TF,
            TC,
            PG,
            VAT1,
            VAT2,
            GBACK,
            BACK,
            TH,
            SWLIGHT,
            TR,
            STEPS,
            INVENTORY = 23
        };

        /// <summary>
        /// Indices into ob; N_OBS is the count and sizes the table.
        /// </summary>
        enum Objects : int
        {
            NONE = 0,		// 0
            CANNON,			// 1
            DOOR,			// 2
            BOOTS,			// 3
            CARPET,			// 4
            PICK,			// 5
            SCIMITAR,		// 6
            STONEWALL,		// 7
            RUBBLE,			// 8
            PHASER,			// 9
            GUARD,			// 10
            ROPE,			// 11
            CROWN,			// 12
            LADY,			// 13
            ASLEEP,			// 14
            LAMP,			// 15
            RUBY,			// 16
            JEWELS,			// 17
            EMPCAN,			// 18

            N_OBS			// 19
        };

        /// <summary>
        /// Saved as its integer value, 0 to 2.
        /// </summary>
        enum TiedRopeState : int
        {
            NotTied = 0,
            Tied,
            Bridge
        }
        /// <summary>
        /// Read from and written back to SetPhaserDialog.Setting, and saved as 0 or 1.
        /// </summary>
        public enum PhaserSetting : int
        {
            Stun,
            Blast
        }
        /// <summary>
        /// A struct holding a reference to its exit array, so writes through p[i].exit change the
        /// table in place.
        /// </summary>
        struct place
        {
            public string name;
            public int[] exit;

            public place(string theName, int north, int south, int east, int west, int up, int down)
            {
                // Exit slots follow Directions order, 0 for north through 5 for down, with 0
                // meaning no exit.
                exit = new int[6];
                name = theName;
                exit[0] = north;
                exit[1] = south;
                exit[2] = east;
                exit[3] = west;
                exit[4] = up;
                exit[5] = down;
            }
        }

        /// <summary>
        /// Stored in an array, so assigning ob[i].room changes the array element itself.
        /// </summary>
        private struct adventure_object
        {
            public string name;
            public int room;

            public adventure_object(string theName, int startingRoom)
            {
                name = theName;
                room = startingRoom;
            }
        }

       
    }
}
