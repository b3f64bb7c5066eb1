/*
 * Drives the whole app through the Mac host's AppDelegate, starting a fresh app in each Start
 * call. LABEL_PRINTERS points at a temporary folder, so subfolders a test creates there become
 * installed printers. Those subfolders must exist before Start, because the view model reads
 * printers once. Open writes a label file into the folder, makes the file picker return it and
 * runs the open command. Preview shows the label and reads the pushed page's image bytes back.
 */
using System.Reflection;
using LabelSdk;
using SDKSample.Mac;
using SDKSample.ViewModels;
using SDKSample.Views;
using Xunit;

namespace SDKSample.Tests;

public class AppTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty folder.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    NavigationPage navigation = null!;

    MainViewModel Start()
    {
        Environment.SetEnvironmentVariable("LABEL_PRINTERS", folder);
        var host = new AppDelegate();
        host.FinishedLaunching();
        navigation = (NavigationPage)host.Window.Page!;
        return (MainViewModel)navigation.CurrentPage.BindingContext;
    }

    MainViewModel Open(string name, string text)
    {
        var viewModel = Start();
        string path = folder + "/" + name;
        File.WriteAllText(path, text);
        // FilePicker's SetDefault is not public, so it is reached by reflection.
        typeof(FilePicker).GetMethod("SetDefault", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [new TestPicker(path)]);
        // The test picker returns a finished task, so the async open completes before Execute
        // returns.
        viewModel.OpenFileCommand.Execute(null);
        return viewModel;
    }

    /// <summary>
    /// Title has a String value, but Logo has none, so Logo is listed yet never drawn or set.
    /// </summary>
    const string Label = "<Label><TextObject><Name>Title</Name><String>Hello</String></TextObject><ImageObject><Name>Logo</Name></ImageObject></Label>";

    byte[] Preview(MainViewModel viewModel)
    {
        viewModel.ShowPreviewCommand.Execute(null);
        var image = Assert.IsType<Image>(Assert.IsType<ContentPage>(navigation.CurrentPage).Content);
        var stream = new MemoryStream();
        ((StreamImageSource)image.Source).Stream(default).Result.CopyTo(stream);
        return stream.ToArray();
    }

    [Fact]
    public void StartShowsMainViewBoundToItsViewModel()
    {
        var viewModel = Start();
        Assert.IsType<MainView>(navigation.CurrentPage);
        Assert.Same(navigation.CurrentPage.Navigation, viewModel.Navigation);
    }

    [Fact]
    public void OpenLoadsBothFormats()
    {
        var viewModel = Open("a.label", Label);
        Assert.Equal("a.label", viewModel.FileName);
        Assert.Equal(["Title", "Logo"], viewModel.LabelObjects!.Select(o => o.Name));
        viewModel = Open("b.dymo", "<Label xmlns='x'><Objects><TextObject><Name>T</Name><Text>Hi</Text></TextObject></Objects></Label>");
        Assert.Equal(["T"], viewModel.LabelObjects!.Select(o => o.Name));
    }

    [Fact]
    public void PreviewPushesPageWithImage()
    {
        // 0x89 is the first byte of the PNG signature.
        Assert.Equal(0x89, Preview(Open("a.label", Label))[0]);
    }

    [Fact]
    public void UpdateChangesTheLabel()
    {
        var viewModel = Open("a.label", Label);
        byte[] before = Preview(viewModel);
        viewModel.SelectedLabelObject = viewModel.LabelObjects![0];
        viewModel.ObjectValue = "World";
        viewModel.UpdateLabelObjectCommand.Execute(null);
        Assert.NotEqual(before, Preview(viewModel));
    }

    [Fact]
    public void LabelErrorsChangeNothing()
    {
        // The .txt file fails the extension check, and "not xml" fails parsing.
        Assert.Null(Open("a.txt", Label).LabelObjects);
        Assert.Null(Open("a.label", "not xml").LabelObjects);
        var viewModel = Open("a.label", Label);
        byte[] before = Preview(viewModel);
        // No object is selected, so the update must leave the preview unchanged.
        viewModel.ObjectValue = "World";
        viewModel.UpdateLabelObjectCommand.Execute(null);
        Assert.Equal(before, Preview(viewModel));
        // A fresh app has no label, so preview pushes nothing.
        Start().ShowPreviewCommand.Execute(null);
        Assert.IsType<MainView>(navigation.CurrentPage);
    }

    [Fact]
    public void PrintsOnChosenPrinterAndRoll()
    {
        // Printers are ordered by folder name, so index 1 is B.
        Directory.CreateDirectory(folder + "/A");
        Directory.CreateDirectory(folder + "/B");
        File.WriteAllText(folder + "/B/consumable.txt", "Roll 30252");
        var viewModel = Open("a.label", Label);
        Assert.Equal(2, viewModel.PrintersFound);
        viewModel.SelectedPrinter = viewModel.Printers[1];
        Assert.Equal("Roll 30252", viewModel.ConsumableInfoText);
        viewModel.SelectedRoll = Roll.Left;
        // The second print finds 1-Left.png already there, so it writes 2-Left.png.
        viewModel.PrintLabelCommand.Execute(null);
        viewModel.PrintLabelCommand.Execute(null);
        Assert.Equal(Preview(viewModel), File.ReadAllBytes(folder + "/B/2-Left.png"));
        Assert.Empty(Directory.GetFiles(folder + "/A"));
    }

    [Fact]
    public void PrintWithoutPrinterWritesNothing()
    {
        Directory.CreateDirectory(folder + "/A");
        // Printer A exists but is never selected.
        Open("a.label", Label).PrintLabelCommand.Execute(null);
        Assert.Empty(Directory.GetFiles(folder + "/A"));
    }

    class TestPicker(string path) : IFilePicker
    {
        public Task<FileResult?> PickAsync(PickOptions? options) => Task.FromResult<FileResult?>(new FileResult(path));
        public Task<IEnumerable<FileResult>?> PickMultipleAsync(PickOptions? options) => throw new NotSupportedException();
    }
}
