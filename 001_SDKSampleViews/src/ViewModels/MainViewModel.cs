/*
 * Parses a picked label file, lists its named objects, replaces one object's value, and previews
 * or prints the label on a chosen printer and roll. Every command reads the shared label field and
 * does nothing while no file has loaded. Navigation must be assigned before a preview is shown.
 * Only FileName, LabelObjects and ConsumableInfoText raise PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Xml;
using LabelSdk;

namespace SDKSample.ViewModels;

public class MainViewModel : INotifyPropertyChanged
{
    LabelDocument? label;
    string? fileName, consumableInfoText;
    List<LabelObject>? labelObjects;
    LabelPrinter? selectedPrinter;

    public MainViewModel()
    {
        OpenFileCommand = new Command(OpenFile);
        UpdateLabelObjectCommand = new Command(() =>
        {
            // A null ObjectValue is written as an empty string.
            if (label != null && SelectedLabelObject != null) label.SetValue(SelectedLabelObject, ObjectValue ?? "");
        });
        ShowPreviewCommand = new Command(async () =>
        {
            if (label == null) return;
            byte[] png = label.RenderPng();
            // Each read of the image source opens a fresh stream over the same bytes.
            await Navigation.PushAsync(new ContentPage { Content = new Image { Source = ImageSource.FromStream(() => new MemoryStream(png)) } });
        });
        PrintLabelCommand = new Command(() =>
        {
            // With no roll chosen the label prints on Roll.Auto, and with no printer chosen
            // nothing happens.
            if (label != null) SelectedPrinter?.Print(label, SelectedRoll ?? Roll.Auto);
        });
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public INavigation Navigation { get; set; } = null!;
    public ICommand OpenFileCommand { get; }
    public ICommand UpdateLabelObjectCommand { get; }
    public ICommand ShowPreviewCommand { get; }
    public ICommand PrintLabelCommand { get; }
    public string? FileName { get => fileName; private set => Set(ref fileName, value); }
    public List<LabelObject>? LabelObjects { get => labelObjects; private set => Set(ref labelObjects, value); }
    public LabelObject? SelectedLabelObject { get; set; }
    public string? ObjectValue { get; set; }
    /// <summary>
    /// Printers are read once, when the view model is built.
    /// </summary>
    public List<LabelPrinter> Printers { get; } = LabelPrinter.Installed();
    public int PrintersFound => Printers.Count;
    public Roll[] TwinTurboRolls { get; } = Enum.GetValues<Roll>();
    public Roll? SelectedRoll { get; set; }
    public string? ConsumableInfoText { get => consumableInfoText; private set => Set(ref consumableInfoText, value); }

    public LabelPrinter? SelectedPrinter
    {
        get => selectedPrinter;
        set
        {
            selectedPrinter = value;
            ConsumableInfoText = value?.ConsumableInfo;
        }
    }

    async void OpenFile()
    {
        FileResult? file = await FilePicker.Default.PickAsync();
        // The extension match is exact, so a cancelled pick or "a.DYMO" leaves the current label
        // in place.
        if (file == null || Path.GetExtension(file.FileName) is not (".dymo" or ".label")) return;
        try
        {
            label = new LabelDocument(File.ReadAllText(file.FullPath));
        }
        catch (XmlException)
        {
            return;
        }
        // These are set only after parsing succeeds, so a file that is not XML keeps the earlier
        // label, name and objects.
        FileName = file.FileName;
        LabelObjects = label.Objects;
    }

    void Set<T>(ref T field, T value, [CallerMemberName] string name = "")
    {
        field = value;
        PropertyChanged?.Invoke(this, new(name));
    }
}
