/*
 * Holds a button-press count and a pressed flag that Newtonsoft.Json can round-trip; each mutator
 * changes this instance in place and returns it, so calls chain.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model
{
    internal class ButtonCache
    {
        /// <summary>
        /// The JSON key differs in case from the property name, so renaming it changes the
        /// serialized shape.
        /// </summary>
        [JsonProperty("NumberofButtonPresses")]
        public int NumberOfButtonPresses { get; private set; }
        [JsonProperty("IsPressed")]
        public bool IsPressed { get; private set; }

        /// <summary>
        /// Json.NET fills the private setters through this constructor.
        /// </summary>
        [JsonConstructor]
        private ButtonCache(int numberofButtonPresses, bool isPressed)
        {
            NumberOfButtonPresses = numberofButtonPresses;
            IsPressed = isPressed;
        }

        internal ButtonCache IsPressedTrue()
        {
            IsPressed = true;
            return this;
        }

        internal ButtonCache IsPressedFalse()
        {
            IsPressed = false;
            return this;
        }
        internal ButtonCache IncreaseNumberPresses()
        {
            NumberOfButtonPresses++;
            return this;
        }

        /// <summary>
        /// New caches always start at zero presses.
        /// </summary>
        internal static ButtonCache Create(bool state) => new ButtonCache(0, state);
    }
}
