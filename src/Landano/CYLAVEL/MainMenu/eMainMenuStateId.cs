/*
 * Declares the main menu's state identifiers as static instances of a TypeSafeEnum subclass, with
 * implicit conversions to and from string so that states can hand their ids around as text.
 */
namespace Landano.CYLAVEL.MainMenu
{
    public class eMainMenuStateId : TypeSafeEnum
    {
        public static readonly eMainMenuStateId MAINMENU_ONBOARDING_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_ADVERTISEMENTS_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_RATE_THIS_APP_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_CHARTBOOSTS_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_BATGIRLANOUNCEMENT_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_CRATE_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_INTERACTIVE_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_LEAVING_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_COMIC_BOOK_REVEAL_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_COLLECTION_SCREEN_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_CRATE_DROP_STATE = new eMainMenuStateId();
        public static readonly eMainMenuStateId MAINMENU_COMIC_CHARACTER_REVEAL_STATE = new eMainMenuStateId();

        /// <summary>
        /// Lets a string be used wherever an id is expected. The base helper CastedImplicitOperator
        /// maps the text to an instance.
        /// </summary>
        public static implicit operator eMainMenuStateId(string value)
        {
            return CastedImplicitOperator<eMainMenuStateId>(value);
        }

        /// <summary>
        /// Lets an id be used wherever a string is expected, as in GetNextStateId, by returning its
        /// Value. Converting a null id throws NullReferenceException.
        /// </summary>
        public static implicit operator string(eMainMenuStateId typeSafeEnum)
        {
            return typeSafeEnum.Value;
        }
    }
}
