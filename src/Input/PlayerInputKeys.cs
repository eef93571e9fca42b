/*
 * Holds one keyboard key for each named button of a player, with XML save and load so a key map
 * can be written to a file and read back.
 */
using Microsoft.Xna.Framework.Input;
using System.IO;
using System.Xml.Serialization;

namespace Astropong.Input
{
    public class PlayerInputKeys
    {
        public Keys A;
        public Keys B;
        public Keys X;
        public Keys Y;
        public Keys LeftShoulder;
        public Keys RightShoulder;
        public Keys LeftStick;
        public Keys RightStick;
        public Keys Start;
        public Keys Back;
        public Keys Up;
        public Keys Down;
        public Keys Left;
        public Keys Right;

        /// <summary>
        /// Keys.None marks a button with no key, so after ClearAll only the fields assigned later
        /// are bound.
        /// </summary>
        public void ClearAll()
        {
            A = Keys.None;
            B = Keys.None;
            X = Keys.None;
            Y = Keys.None;
            LeftShoulder = Keys.None;
            RightShoulder = Keys.None;
            LeftStick = Keys.None;
            RightStick = Keys.None;
            Start = Keys.None;
            Back = Keys.None;
            Up = Keys.None;
            Down = Keys.None;
            Left = Keys.None;
            Right = Keys.None;
        }

        /// <summary>
        /// File.Create overwrites any existing file, and XmlSerializer writes the public fields.
        /// </summary>
        public void Save(string filename)
        {
            Stream s = System.IO.File.Create(filename);
            XmlSerializer ser = new XmlSerializer(typeof(PlayerInputKeys));
            ser.Serialize(s, this);
            s.Close();
        }

        /// <summary>
        /// Returns a new instance. It throws if the file is missing or if its XML does not match
        /// this type.
        /// </summary>
        public static PlayerInputKeys Load(string filename)
        {
            using (Stream s = System.IO.File.OpenRead(filename))
            {
                XmlSerializer ser = new XmlSerializer(typeof(PlayerInputKeys));
                return (PlayerInputKeys)ser.Deserialize(s);
            }
        }
    }
}
