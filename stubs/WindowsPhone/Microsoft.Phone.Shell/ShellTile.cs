// Stand-in for the phone's start-screen tiles: the app's own tile always first in ActiveTiles,
// secondary tiles created and deleted by the app. The host prints what they show. The phone keeps them
// apart from the app's store, in its own data folder, across starts of the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Phone.Shell
{
    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
        public int Count { get; set; }
        public string BackTitle { get; set; }
        public Uri BackBackgroundImage { get; set; }
        public string BackContent { get; set; }
    }

    public sealed class ShellTile
    {
        static readonly string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ShellTiles.xml");
        static readonly List<ShellTile> tiles = File.Exists(file)
            ? XElement.Load(file).Elements("Tile").Select(t => new ShellTile(Address(t, "Uri"), new StandardTileData
            {
                Title = (string)t.Attribute("Title"), BackgroundImage = Address(t, "BackgroundImage"), Count = (int)t.Attribute("Count"),
                BackTitle = (string)t.Attribute("BackTitle"), BackBackgroundImage = Address(t, "BackBackgroundImage"), BackContent = (string)t.Attribute("BackContent")
            })).ToList()
            : new List<ShellTile> { new ShellTile(new Uri("/", UriKind.Relative), new StandardTileData()) };

        static Uri Address(XElement tile, string name)
        {
            var a = tile.Attribute(name);
            return a == null ? null : new Uri(a.Value, UriKind.RelativeOrAbsolute);
        }

        static void Save()
        {
            Func<string, object, XAttribute> attribute = (name, value) => value == null ? null : new XAttribute(name, value is Uri u ? u.OriginalString : value);
            new XElement("Tiles", tiles.Select(t => new XElement("Tile", attribute("Uri", t.NavigationUri), attribute("Title", t.Data.Title),
                attribute("BackgroundImage", t.Data.BackgroundImage), attribute("Count", t.Data.Count), attribute("BackTitle", t.Data.BackTitle),
                attribute("BackBackgroundImage", t.Data.BackBackgroundImage), attribute("BackContent", t.Data.BackContent)))).Save(file);
        }

        ShellTile(Uri navigationUri, StandardTileData data) { NavigationUri = navigationUri; Data = data; }

        public static IEnumerable<ShellTile> ActiveTiles { get { return tiles.ToArray(); } }
        public Uri NavigationUri { get; private set; }
        /// <summary>What the tile shows now, for the host.</summary>
        public StandardTileData Data { get; private set; }

        /// <summary>Pins a secondary tile; a second tile for the same address is refused, as on the phone.</summary>
        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            if (tiles.Exists(t => t.NavigationUri.ToString() == navigationUri.ToString()))
                throw new InvalidOperationException("Tiles can only be created once for each NavigationUri.");
            tiles.Add(new ShellTile(navigationUri, (StandardTileData)initialData));
            Save();
        }

        /// <summary>Sets the fields given; null fields keep what the tile showed.</summary>
        public void Update(ShellTileData data)
        {
            var d = (StandardTileData)data;
            Data.Title = d.Title ?? Data.Title;
            Data.BackgroundImage = d.BackgroundImage ?? Data.BackgroundImage;
            Data.Count = d.Count;
            Data.BackTitle = d.BackTitle ?? Data.BackTitle;
            Data.BackBackgroundImage = d.BackBackgroundImage ?? Data.BackBackgroundImage;
            Data.BackContent = d.BackContent ?? Data.BackContent;
            Save();
        }

        public void Delete()
        {
            if (tiles[0] == this) throw new InvalidOperationException("The application tile cannot be deleted.");
            tiles.Remove(this);
            Save();
        }
    }
}
