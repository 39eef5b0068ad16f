// Stand-in for the PowerPoint application (the host can't be had here). `new Application()` makes one
// (CoClass); it raises the presentation and window events the add-in subscribes to. Its presentations
// are real .pptx files on disk, read with DocumentFormat.OpenXml: each slide's shapes with their text.
// Saving copies the package as opened and adds what was inserted: the pictures as image parts of their
// slide and the hyperlinks as the slide's external relationships (typed text is not written back).
// Only the members the add-in code calls do work; the others return nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    [ComVisible(false)]
    public class StandInCollection<T> : Collection
    {
        internal readonly List<T> Items = new List<T>();
        public int Count => Items.Count;
        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
    }

    [ComVisible(false)]
    public class ApplicationClass : Application
    {
        public string Name => "Microsoft PowerPoint";
        internal readonly PresentationsClass presentations;
        internal PresentationClass active;
        public ApplicationClass() { presentations = new PresentationsClass(this); }
        public Presentations Presentations => presentations;
        public Presentation ActivePresentation => active ?? throw new COMException("No presentation is open.");
        public DocumentWindow ActiveWindow => active?.Window ?? throw new COMException("No window is open.");
        public DocumentWindows Windows { get { var w = new DocumentWindowsClass(); w.Items.AddRange(presentations.Items.Select(p => p.Window)); return w; } }
        public ProtectedViewWindows ProtectedViewWindows => new ProtectedViewWindowsClass();
        public ProtectedViewWindow ActiveProtectedViewWindow => null;
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public string Version => "16.0";
        public int HWND => 0;
        public string Caption { get; set; } = "PowerPoint";
        public COMAddIns COMAddIns { get; } = new COMAddIns();
        public CommandBars CommandBars { get; } = new CommandBars();
        public void Activate() { }

        public event EApplication_PresentationEventHandler AfterNewPresentation;
        public event EApplication_PresentationEventHandler PresentationOpen;
        public event EApplication_PresentationCancelEventHandler PresentationBeforeSave;
        public event EApplication_PresentationEventHandler PresentationSave;
        public event EApplication_PresentationEventHandler PresentationPrint;
        public event EApplication_PresentationCancelEventHandler PresentationBeforeClose;
        public event EApplication_PresentationEventHandler PresentationClose;
        public event EApplication_PresentationEventHandler PresentationCloseFinal;
        public event EApplication_WindowEventHandler WindowActivate;
        public event EApplication_WindowEventHandler WindowDeactivate;
        public event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;
        public event EApplication_ProtectedViewWindowOpenEventHandler ProtectedViewWindowOpen;
        public event EApplication_ProtectedViewWindowBeforeEditEventHandler ProtectedViewWindowBeforeEdit;
        public event EApplication_ProtectedViewWindowBeforeCloseEventHandler ProtectedViewWindowBeforeClose;

        /// <summary>Makes a presentation the active one, raising the windows' deactivate and activate events.</summary>
        internal void SetActive(PresentationClass p)
        {
            if (active == p)
                return;
            if (active != null)
                WindowDeactivate?.Invoke(active, active.Window);
            active = p;
            if (p != null)
                WindowActivate?.Invoke(p, p.Window);
        }

        internal void OnOpened(PresentationClass p, bool isNew)
        {
            if (isNew) AfterNewPresentation?.Invoke(p);
            else PresentationOpen?.Invoke(p);
            SetActive(p);
        }

        internal bool OnBeforeSave(PresentationClass p) { bool cancel = false; PresentationBeforeSave?.Invoke(p, ref cancel); return !cancel; }
        internal void OnSaved(PresentationClass p) => PresentationSave?.Invoke(p);
        internal void OnPrinted(PresentationClass p) => PresentationPrint?.Invoke(p);
        internal bool OnBeforeClose(PresentationClass p) { bool cancel = false; PresentationBeforeClose?.Invoke(p, ref cancel); return !cancel; }

        internal void OnClosed(PresentationClass p)
        {
            PresentationClose?.Invoke(p);
            presentations.Items.Remove(p);
            if (active == p)
            {
                active = null;
                SetActive(presentations.Items.LastOrDefault());
            }
            PresentationCloseFinal?.Invoke(p);
        }
    }

    [ComVisible(false)]
    public class PresentationsClass : StandInCollection<PresentationClass>, Presentations
    {
        private readonly ApplicationClass app;
        internal PresentationsClass(ApplicationClass app) { this.app = app; }

        public Presentation this[object Index] => Index is string name
            ? Items.FirstOrDefault(p => string.Equals(p.FullName, name, StringComparison.OrdinalIgnoreCase) || string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) ?? throw new COMException("Item " + name + " not found.")
            : Items[Convert.ToInt32(Index) - 1];

        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            if (!File.Exists(FileName))
                throw new COMException("PowerPoint can't open " + FileName + ".", unchecked((int)0x80004005));
            var p = new PresentationClass(app, Path.GetFullPath(FileName), ReadOnly == MsoTriState.msoTrue);
            Items.Add(p);
            app.OnOpened(p, Untitled == MsoTriState.msoTrue);
            return p;
        }
    }

    [ComVisible(false)]
    public class PresentationClass : Presentation
    {
        private readonly ApplicationClass app;
        private string fullName;
        internal readonly DocumentWindowClass Window;
        internal readonly SlidesClass slides = new SlidesClass();
        private readonly byte[] package;
        private string mergedWith;

        internal PresentationClass(ApplicationClass app, string fullName, bool readOnly)
        {
            this.app = app;
            this.fullName = fullName;
            package = File.ReadAllBytes(fullName);
            ReadOnly = readOnly ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            foreach (var texts in ReadSlides(fullName))
            {
                var slide = new SlideClass(slides.Items.Count + 1);
                foreach (string text in texts)
                    slide.shapes.Items.Add(new ShapeClass(slide.shapes) { Text = text });
                slides.Items.Add(slide);
            }
            Window = new DocumentWindowClass(this);
            Saved = MsoTriState.msoTrue;
        }

        /// <summary>Each slide's shapes' text, in the presentation's slide order.</summary>
        internal static List<List<string>> ReadSlides(string file)
        {
            using (var doc = PresentationDocument.Open(new MemoryStream(File.ReadAllBytes(file)), false))
            {
                var part = doc.PresentationPart;
                var ids = part?.Presentation?.SlideIdList?.Elements<DocumentFormat.OpenXml.Presentation.SlideId>() ?? Enumerable.Empty<DocumentFormat.OpenXml.Presentation.SlideId>();
                return ids.Select(id => ((SlidePart)part.GetPartById(id.RelationshipId)).Slide.Descendants<DocumentFormat.OpenXml.Presentation.Shape>()
                    .Select(s => string.Join("\r", s.Descendants<DocumentFormat.OpenXml.Drawing.Paragraph>().Select(p => p.InnerText))).ToList()).ToList();
            }
        }

        public Application Application => app;
        public dynamic Container => null;
        public dynamic CustomDocumentProperties => null;
        public DocumentWindows Windows { get { var w = new DocumentWindowsClass(); w.Items.Add(Window); return w; } }
        public void UpdateLinks() { }
        public Slides Slides => slides;
        public PageSetup PageSetup { get; } = new PageSetupClass();
        public object BuiltInDocumentProperties => null;
        public MsoTriState ReadOnly { get; }
        public string FullName => fullName;
        public string Name => System.IO.Path.GetFileName(fullName);
        public string Path => System.IO.Path.GetDirectoryName(fullName);
        public MsoTriState Saved { get; set; }
        public PrintOptions PrintOptions { get; } = new PrintOptionsClass();
        public CustomXMLParts CustomXMLParts { get; } = new StandInCustomXMLParts();
        public bool Final { get; set; }
        public bool InMergeMode => mergedWith != null;

        internal IEnumerable<string> Lines(IEnumerable<SlideClass> which) =>
            which.SelectMany(s => new[] { "Slide " + s.SlideIndex }.Concat(s.shapes.Items.Where(x => x.Text != null).SelectMany(x => x.Text.Split('\r'))));

        public void PrintOut(int From = -1, int To = -1, string PrintToFile = "", int Copies = 0, MsoTriState Collate = MsoTriState.msoTrue)
        {
            app.OnPrinted(this);
            if (!string.IsNullOrEmpty(PrintToFile))
                StandInFixedFormat.WritePdf(PrintToFile, Name, Lines(slides.Items.Where(s => (From < 1 || s.SlideIndex >= From) && (To < 1 || s.SlideIndex <= To))));
        }

        public void Save()
        {
            if (!app.OnBeforeSave(this))
                return;
            SaveCopyAs(fullName);
            app.OnSaved(this);
        }

        public void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            if (!app.OnBeforeSave(this))
                return;
            SaveCopyAs(FileName, FileFormat, EmbedTrueTypeFonts);
            if (FileFormat != PpSaveAsFileType.ppSaveAsPDF)
                fullName = System.IO.Path.GetFullPath(FileName);
            app.OnSaved(this);
        }

        /// <summary>Copies the opened package to FileName and adds the inserted pictures and links to it.</summary>
        public void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            if (FileFormat == PpSaveAsFileType.ppSaveAsPDF)
            {
                StandInFixedFormat.WritePdf(FileName, Name, Lines(slides.Items));
                return;
            }
            string target = System.IO.Path.GetFullPath(FileName);
            File.WriteAllBytes(target, package);
            using (var doc = PresentationDocument.Open(target, true))
            {
                var part = doc.PresentationPart;
                var ids = part.Presentation.SlideIdList.Elements<DocumentFormat.OpenXml.Presentation.SlideId>().ToList();
                foreach (var slide in slides.Items)
                {
                    var slidePart = (SlidePart)part.GetPartById(ids[slide.SlideIndex - 1].RelationshipId);
                    foreach (var shape in slide.shapes.Items.Where(s => !s.Saved))
                    {
                        if (shape.PictureFile != null)
                        {
                            string ext = System.IO.Path.GetExtension(shape.PictureFile).ToLowerInvariant();
                            var image = slidePart.AddImagePart(ext == ".jpg" || ext == ".jpeg" ? ImagePartType.Jpeg : ext == ".gif" ? ImagePartType.Gif : ext == ".bmp" ? ImagePartType.Bmp : ImagePartType.Png);
                            using (var data = File.OpenRead(shape.PictureFile))
                                image.FeedData(data);
                        }
                        foreach (var link in new[] { shape.actions.Click, shape.TextActions?.Click }.Where(a => a != null && a.Action == PpActionType.ppActionHyperlink && !string.IsNullOrEmpty(a.Hyperlink.Address)))
                            slidePart.AddHyperlinkRelationship(new Uri(link.Hyperlink.Address, UriKind.RelativeOrAbsolute), true);
                    }
                }
            }
            if (target == System.IO.Path.GetFullPath(fullName))
                Saved = MsoTriState.msoTrue;
        }

        public void Close()
        {
            if (app.OnBeforeClose(this))
                app.OnClosed(this);
        }

        /// <summary>Compares with another presentation: merge mode is entered only when their slides' text differ.</summary>
        public void Merge(string Path)
        {
            var other = ReadSlides(Path);
            var mine = slides.Items.Select(s => s.shapes.Items.Where(x => x.Text != null).Select(x => x.Text).ToList()).ToList();
            bool same = other.Count == mine.Count && other.Zip(mine, (a, b) => a.SequenceEqual(b)).All(x => x);
            mergedWith = same ? null : Path;
        }

        public void EndReview() => mergedWith = null;

        public void ExportAsFixedFormat2(string Path, PpFixedFormatType FixedFormatType, PpFixedFormatIntent Intent = PpFixedFormatIntent.ppFixedFormatIntentScreen, MsoTriState FrameSlides = MsoTriState.msoFalse, PpPrintHandoutOrder HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutVerticalFirst, PpPrintOutputType OutputType = PpPrintOutputType.ppPrintOutputSlides, MsoTriState PrintHiddenSlides = MsoTriState.msoFalse, PrintRange PrintRange = null, PpPrintRangeType RangeType = PpPrintRangeType.ppPrintAll, string SlideShowName = "", bool IncludeDocProperties = false, bool KeepIRMSettings = true, bool DocStructureTags = true, bool BitmapMissingFonts = true, bool UseISO19005_1 = false, bool IncludeMarkup = false, object ExternalExporter = null)
        {
            if (FixedFormatType != PpFixedFormatType.ppFixedFormatTypePDF)
                throw new COMException("The stand-in PowerPoint exports PDF only.");
            IEnumerable<SlideClass> which = slides.Items.Where(s => PrintHiddenSlides == MsoTriState.msoTrue || s.SlideShowTransition.Hidden != MsoTriState.msoTrue);
            if (RangeType == PpPrintRangeType.ppPrintCurrent)
                which = which.Where(s => s == Window.view.Current);
            StandInFixedFormat.WritePdf(Path, IncludeDocProperties ? Name : null, Lines(which));
        }
    }

    [ComVisible(false)]
    public class DocumentWindowClass : DocumentWindow
    {
        private readonly PresentationClass presentation;
        internal readonly ViewClass view;
        internal readonly SelectionClass selection;
        internal DocumentWindowClass(PresentationClass p) { presentation = p; view = new ViewClass(p); selection = new SelectionClass(view); }
        public Presentation Presentation => presentation;
        public View View => view;
        public int HWND => 0;
        public Selection Selection => selection;
        public string Caption => presentation.Name;
        public void Activate() => ((ApplicationClass)presentation.Application).SetActive(presentation);
    }

    [ComVisible(false)]
    public class DocumentWindowsClass : StandInCollection<DocumentWindowClass>, DocumentWindows
    {
        public DocumentWindow this[int Index] => Items[Index - 1];
    }

    [ComVisible(false)]
    public class ViewClass : View
    {
        private readonly PresentationClass presentation;
        internal SlideClass Current;
        internal ViewClass(PresentationClass p) { presentation = p; Current = p.slides.Items.FirstOrDefault(); }
        public Slide Slide => Current;
        public void GotoSlide(int Index) => Current = presentation.slides.Items[Index - 1];
    }

    /// <summary>The window's selection: the current slide, and the selected shapes (none: the text insertion point of the slide).</summary>
    [ComVisible(false)]
    public class SelectionClass : Selection
    {
        private readonly ViewClass view;
        internal SelectionClass(ViewClass view) { this.view = view; }
        internal readonly List<ShapeClass> Shapes = new List<ShapeClass>();
        internal TextRangeClass Text;
        public SlideRange SlideRange { get { var r = new SlideRangeClass(); if (view.Current != null) r.Items.Add(view.Current); return r; } }
        public PpSelectionType Type => Text != null ? PpSelectionType.ppSelectionText : Shapes.Count > 0 ? PpSelectionType.ppSelectionShapes : PpSelectionType.ppSelectionNone;
        public TextRange TextRange => Text ?? (Text = new TextRangeClass(this));
        public ShapeRange ShapeRange { get { var r = new ShapeRangeClass(); r.Items.AddRange(Shapes); return r; } }
        internal SlideClass Slide => view.Current;
    }

    [ComVisible(false)]
    public class TextRangeClass : TextRange
    {
        private readonly SelectionClass selection;
        internal ShapeClass Shape;
        internal TextRangeClass(SelectionClass selection) { this.selection = selection; }
        public string Text { get => Shape?.Text ?? string.Empty; set => Target().Text = value; }
        public ActionSettings ActionSettings => Target().TextActions ?? (Shape.TextActions = new ActionSettingsClass());

        /// <summary>With no shape selected, a new text box on the current slide takes the text.</summary>
        public TextRange InsertAfter(string NewText = "")
        {
            Target().Text = (Shape.Text ?? string.Empty) + NewText;
            return this;
        }

        public void Select() { }

        private ShapeClass Target()
        {
            if (Shape == null)
            {
                var shapes = selection.Slide?.shapes ?? throw new COMException("No slide is selected.");
                Shape = new ShapeClass(shapes) { Text = string.Empty, Saved = false };
                shapes.Items.Add(Shape);
            }
            return Shape;
        }
    }

    [ComVisible(false)]
    public class SlidesClass : StandInCollection<SlideClass>, Slides
    {
        public Slide this[object Index] => Items[Convert.ToInt32(Index) - 1];
    }

    [ComVisible(false)]
    public class SlideClass : Slide
    {
        internal readonly ShapesClass shapes;
        internal SlideClass(int index) { SlideIndex = index; shapes = new ShapesClass(); }
        public Shapes Shapes => shapes;
        public Hyperlinks Hyperlinks
        {
            get
            {
                var links = new HyperlinksClass();
                links.Items.AddRange(shapes.Items.SelectMany(s => new[] { s.actions.Click, s.TextActions?.Click })
                    .Where(a => a != null && a.Action == PpActionType.ppActionHyperlink && !string.IsNullOrEmpty(a.Hyperlink.Address))
                    .Select(a => a.Hyperlink));
                return links;
            }
        }
        public int SlideIndex { get; }
        public SlideShowTransition SlideShowTransition { get; } = new SlideShowTransitionClass();
    }

    [ComVisible(false)]
    public class HyperlinksClass : StandInCollection<Hyperlink>, Hyperlinks
    {
    }

    [ComVisible(false)]
    public class SlideRangeClass : StandInCollection<SlideClass>, SlideRange
    {
        public Shapes Shapes => Items.FirstOrDefault()?.shapes ?? throw new COMException("No slide is selected.");
    }

    [ComVisible(false)]
    public class ShapesClass : StandInCollection<ShapeClass>, Shapes
    {
        public Shape this[object Index] => Items[Convert.ToInt32(Index) - 1];

        /// <summary>Adds a picture file (checked to be an image) as a new shape.</summary>
        public Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            try
            {
                using (System.Drawing.Image.FromFile(FileName)) { }
            }
            catch (Exception e)
            {
                throw new COMException("This is not a valid picture file: " + FileName + " (" + e.Message + ")");
            }
            var shape = new ShapeClass(this) { PictureFile = SaveWithDocument == MsoTriState.msoTrue ? FileName : null, Left = Left, Top = Top, Width = Width, Height = Height, Saved = false, Type = MsoShapeType.msoPicture };
            Items.Add(shape);
            return shape;
        }

        public Shape AddOLEObject(float Left = 0, float Top = 0, float Width = -1, float Height = -1, string ClassName = "", string FileName = "", MsoTriState DisplayAsIcon = MsoTriState.msoFalse, string IconFileName = "", int IconIndex = 0, string IconLabel = "", MsoTriState Link = MsoTriState.msoFalse)
        {
            throw new COMException("The stand-in PowerPoint has no OLE servers.");
        }
    }

    [ComVisible(false)]
    public class ShapeClass : Shape
    {
        private static int ids;
        private readonly ShapesClass owner;
        internal ShapeClass(ShapesClass owner) { this.owner = owner; Id = ++ids; }
        internal string Text, PictureFile;
        internal bool Saved = true; // read from the opened file (else inserted since)
        internal readonly ActionSettingsClass actions = new ActionSettingsClass();
        internal ActionSettingsClass TextActions;
        public int Id { get; }
        public MsoShapeType Type { get; internal set; } = MsoShapeType.msoTextBox;
        public LinkFormat LinkFormat => null;
        public ActionSettings ActionSettings => actions;
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public MsoTriState LockAspectRatio { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public void ScaleWidth(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom fScale = MsoScaleFrom.msoScaleFromTopLeft) => Width *= Factor;
        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom fScale = MsoScaleFrom.msoScaleFromTopLeft) => Height *= Factor;
        public void Select(MsoTriState Replace = MsoTriState.msoTrue) { }
        public void Delete() => owner.Items.Remove(this);
    }

    [ComVisible(false)]
    public class ShapeRangeClass : StandInCollection<ShapeClass>, ShapeRange
    {
        /// <summary>The action settings of the range's shapes, set on all of them at once.</summary>
        public ActionSettings ActionSettings => Items.Count == 1 ? Items[0].actions : throw new COMException("Select one shape.");
    }

    [ComVisible(false)]
    public class ActionSettingsClass : StandInCollection<ActionSettingClass>, ActionSettings
    {
        internal ActionSettingClass Click;
        public ActionSetting this[PpMouseActivation Index] => Index == PpMouseActivation.ppMouseClick ? Click ?? (Click = new ActionSettingClass()) : new ActionSettingClass();
    }

    [ComVisible(false)]
    public class ActionSettingClass : ActionSetting
    {
        public PpActionType Action { get; set; }
        public Hyperlink Hyperlink { get; } = new HyperlinkClass();
    }

    [ComVisible(false)]
    public class HyperlinkClass : Hyperlink
    {
        public string Address { get; set; }
        public string ScreenTip { get; set; }
    }

    [ComVisible(false)]
    public class PageSetupClass : PageSetup
    {
        public float SlideHeight { get; set; } = 540;
        public float SlideWidth { get; set; } = 960;
    }

    [ComVisible(false)]
    public class PrintOptionsClass : PrintOptions
    {
        public string ActivePrinter { get; set; } = string.Empty;
    }

    [ComVisible(false)]
    public class SlideShowTransitionClass : SlideShowTransition
    {
        public MsoTriState Hidden { get; set; } = MsoTriState.msoFalse;
    }

    /// <summary>The stand-in opens no file in protected view: the collection stays empty.</summary>
    [ComVisible(false)]
    public class ProtectedViewWindowsClass : StandInCollection<ProtectedViewWindow>, ProtectedViewWindows
    {
        public ProtectedViewWindow this[int Index] => Items[Index - 1];
        public ProtectedViewWindow Open(string FileName, string ReadPassword = "", MsoTriState OpenAndRepair = MsoTriState.msoFalse)
        {
            throw new COMException("The stand-in PowerPoint has no protected view.");
        }
    }
}
