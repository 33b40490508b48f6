// Stand-in for TX Text Control (namespace TXTextControl), a commercial rich-text editor that no
// registry here serves. Only the members SelvoTia's forms call, built on RichTextBox; RTF only.
using System.Windows.Forms;

namespace TXTextControl
{
    public enum Button { }

    public enum StreamType { RichTextFormat }

    public class SaveSettings { }

    // Holds the formatting bar's layout as the designers set it; it draws no formatting buttons.
    public class ButtonBar : Control
    {
        public int[] ButtonOffsets { get; set; }
        public Button[] ButtonPositions { get; set; }
        public bool[] ButtonSeparators { get; set; }
    }

    public class TextControl : RichTextBox
    {
        public bool AllowDrag { get; set; }
        public ButtonBar ButtonBar { get; set; }

        public void Load(string path, StreamType type)
        {
            LoadFile(path, RichTextBoxStreamType.RichText);
        }

        public void Save(string path, StreamType type, SaveSettings settings)
        {
            SaveFile(path, RichTextBoxStreamType.RichText);
        }
    }
}
