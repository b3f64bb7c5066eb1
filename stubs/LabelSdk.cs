// Stand-in for the label SDK, which is not served here: label documents read from a label file's XML,
// their objects and values, and a plain preview renderer (each value drawn as one line of text).
using System.Xml.Linq;
using SkiaSharp;

namespace LabelSdk;

public class LabelObject(string name, XElement? value)
{
    public string Name => name;
    internal XElement? Value => value;
}

public class LabelDocument(string xml)
{
    public List<LabelObject> Objects { get; } = XDocument.Parse(xml).Descendants()
        .Where(e => e.Name.LocalName.EndsWith("Object") && e.Element(e.Name.Namespace + "Name") != null)
        .Select(e => new LabelObject(e.Element(e.Name.Namespace + "Name")!.Value,
            e.Descendants().FirstOrDefault(d => d.Name.LocalName is "String" or "Text")))
        .ToList();

    public bool SetValue(LabelObject labelObject, string value)
    {
        if (labelObject.Value == null) return false;
        labelObject.Value.Value = value;
        return true;
    }

    public byte[] RenderPng()
    {
        var values = Objects.Where(o => o.Value != null).Select(o => o.Value!.Value).ToList();
        using var bitmap = new SKBitmap(400, 20 + 30 * values.Count);
        using var canvas = new SKCanvas(bitmap);
        using var font = new SKFont(SKTypeface.Default, 20);
        using var paint = new SKPaint { Color = SKColors.Black };
        canvas.Clear(SKColors.White);
        for (int i = 0; i < values.Count; i++) canvas.DrawText(values[i], 10, 35 + 30 * i, font, paint);
        return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }
}

public enum Roll { Auto, Left, Right }

// Stand-in for the label printers, which are devices: the folder named by LABEL_PRINTERS holds one folder
// per installed printer; a printed label is written there as <n>-<roll>.png.
public class LabelPrinter(string folder)
{
    public string Name => Path.GetFileName(folder);

    public string ConsumableInfo
    {
        get
        {
            string path = Path.Combine(folder, "consumable.txt");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }
    }

    public static List<LabelPrinter> Installed()
    {
        var root = Environment.GetEnvironmentVariable("LABEL_PRINTERS");
        return Directory.Exists(root) ? Directory.GetDirectories(root).Order().Select(f => new LabelPrinter(f)).ToList() : [];
    }

    public void Print(LabelDocument label, Roll roll)
    {
        int n = Directory.GetFiles(folder, "*-*.png").Length + 1;
        File.WriteAllBytes(Path.Combine(folder, $"{n}-{roll}.png"), label.RenderPng());
    }
}
