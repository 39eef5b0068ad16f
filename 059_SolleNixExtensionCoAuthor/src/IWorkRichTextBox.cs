// The rich-edit base of the co-authoring people box (CoAuthorRichTextBox, CalleRelCntr.cs): a
// RichTextBox that embeds picked people. Rich-edit OLE embedding isn't available under Mono, so
// each embedded person is kept as an object the box tracks, standing in the text as one character
// of its own (from the private use area); its position (cp) is where that character stands, and
// deleting the character removes the person. The cue is shown as the box's text, in grey.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    public class IWorkRichTextBox : RichTextBox
    {
        private const char FIRST_OBJECT_CHAR = '\uE000';
        private const char LAST_OBJECT_CHAR = '\uF8FF';

        private readonly Dictionary<char, RichEditObject> _objects = new Dictionary<char, RichEditObject>();
        private char _nextObjectChar = FIRST_OBJECT_CHAR;
        private Color _foreColor;

        public IWorkRichTextBox()
        {
            _IRichEditOleValue = new RichEditOle(this);
        }

        /// <summary>The text shown, in grey, while the box is empty.</summary>
        public string Cue { get; set; } = "";

        /// <summary>Shows the cue in an empty box, or takes it away again.</summary>
        public void ShowCue(bool show)
        {
            if (show && TextLength == 0 && !string.IsNullOrEmpty(Cue))
            {
                _foreColor = ForeColor;
                Text = Cue;
                ForeColor = SystemColors.GrayText;
            }
            else if (!show && Text == Cue && Cue.Length > 0)
            {
                Text = "";
                ForeColor = _foreColor.IsEmpty ? SystemColors.WindowText : _foreColor;
            }
        }

        /// <summary>The embedded objects of the box, as the rich edit's IRichEditOle hands them out.</summary>
        protected RichEditOle _IRichEditOleValue { get; private set; }

        /// <summary>Embeds a person at the selection (replacing it).</summary>
        protected virtual bool InsertObject(string ID, string name, string description, bool showAlias, bool showDescription, bool ambiguous, bool showAmbiguousDefaultItem)
        {
            if (_nextObjectChar > LAST_OBJECT_CHAR)
            {
                return false;
            }
            char mark = _nextObjectChar++;
            _objects[mark] = new RichEditObject { ID = ID, Name = name, Description = description, ShowAlias = showAlias, ShowDescription = showDescription, Ambiguous = ambiguous, ShowAmbiguousDefault = showAmbiguousDefaultItem };
            SelectedText = mark.ToString();
            return true;
        }

        protected int GetOleObjectCount()
        {
            return EmbeddedObjects().Count;
        }

        /// <summary>The index-th embedded object in text order, null when there is none.</summary>
        protected RichEditObject GetObjectByIndex(int index)
        {
            var objects = EmbeddedObjects();
            return index >= 0 && index < objects.Count ? objects[index].Value : null;
        }

        /// <summary>The embedded object of this ID (case-insensitive), null when there is none.</summary>
        protected RichEditObject GetObjectByID(string id)
        {
            return EmbeddedObjects().Select(o => o.Value).FirstOrDefault(o => string.Equals(o.ID, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The objects whose character is still in the text, with their positions, in text order.</summary>
        private List<KeyValuePair<int, RichEditObject>> EmbeddedObjects()
        {
            var result = new List<KeyValuePair<int, RichEditObject>>();
            string text = Text;
            for (int cp = 0; cp < text.Length; cp++)
            {
                if (_objects.TryGetValue(text[cp], out RichEditObject o))
                {
                    result.Add(new KeyValuePair<int, RichEditObject>(cp, o));
                }
            }
            return result;
        }

        /// <summary>One embedded person.</summary>
        public class RichEditObject
        {
            public string ID { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public bool ShowAlias { get; set; }
            public bool ShowDescription { get; set; }
            public bool Ambiguous { get; set; }
            public bool ShowAmbiguousDefault { get; set; }
        }

        /// <summary>The rich edit's IRichEditOle: GetObject tells the index-th object's position.</summary>
        protected class RichEditOle
        {
            private readonly IWorkRichTextBox _box;

            public RichEditOle(IWorkRichTextBox box) { _box = box; }

            public void GetObject(int index, NativeMethods.REOBJECT reObject, NativeMethods.GetObjectOptions flags)
            {
                var objects = _box.EmbeddedObjects();
                if (index < 0 || index >= objects.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }
                reObject.cp = objects[index].Key;
                reObject.poleobj = (flags & NativeMethods.GetObjectOptions.REO_GETOBJ_POLEOBJ) != 0 ? objects[index].Value : null;
            }
        }

        protected static class NativeMethods
        {
            [Flags]
            public enum GetObjectOptions
            {
                REO_GETOBJ_NO_INTERFACES = 0,
                REO_GETOBJ_POLEOBJ = 1,
                REO_GETOBJ_PSTG = 2,
                REO_GETOBJ_POLESITE = 4,
                REO_GETOBJ_ALL_INTERFACES = 7,
            }

            /// <summary>An embedded object's description: its position and the object.</summary>
            public class REOBJECT
            {
                public int cp;
                public object poleobj;
            }
        }
    }
}
