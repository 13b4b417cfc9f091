// Stand-in for Xamarin.Mac's Foundation (macOS is not on these machines): only the members the
// program calls. Property lists are read and written for real through plist-cil; the home folder
// is $HOME and the main bundle is the folder of the built program, holding Info.plist.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plist = Claunia.PropertyList;

namespace Foundation
{
	public class RegisterAttribute : Attribute
	{
		public string Name;

		public RegisterAttribute(string name)
		{
			Name = name;
		}
	}

	public class ExportAttribute : Attribute
	{
		public ExportAttribute(string selector)
		{
		}
	}

	public class OutletAttribute : Attribute
	{
	}

	public class ActionAttribute : Attribute
	{
		public string Selector;

		public ActionAttribute(string selector)
		{
			Selector = selector;
		}
	}

	public class NSObject : IDisposable
	{
		public virtual void AwakeFromNib()
		{
		}

		// There is one UI thread here, the one that runs the event loop and the requests' work
		// alike, so the action runs at once.
		public void BeginInvokeOnMainThread(Action action)
		{
			action();
		}

		public void Dispose()
		{
		}
	}

	public class NSCoder : NSObject
	{
	}

	public class NSNotification : NSObject
	{
	}

	public class NSString : NSObject
	{
		readonly string value;

		public NSString(string str)
		{
			value = str ?? throw new ArgumentNullException(nameof(str));
		}

		public static explicit operator NSString(string str)
		{
			return new NSString(str);
		}

		public override string ToString()
		{
			return value;
		}

		public override bool Equals(object obj)
		{
			return obj is NSString other && other.value == value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}
	}

	// A plist number: an integer, a real or a boolean, shown as Cocoa shows it.
	public class NSNumber : NSObject
	{
		internal readonly object Value;

		internal NSNumber(object value)
		{
			Value = value;
		}

		public override string ToString()
		{
			if (Value is bool b)
				return b ? "1" : "0";
			return Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class NSArray : NSObject
	{
		readonly NSObject[] items;

		internal NSArray(NSObject[] items)
		{
			this.items = items;
		}

		public nuint Count
		{
			get { return (nuint)items.Length; }
		}

		public T GetItem<T>(nuint index) where T : NSObject
		{
			return (T)items[index];
		}

		internal IEnumerable<NSObject> Items
		{
			get { return items; }
		}
	}

	public class NSDictionary : NSObject, IEnumerable
	{
		internal readonly Dictionary<NSObject, NSObject> entries = new Dictionary<NSObject, NSObject>();

		public NSObject this[NSObject key]
		{
			get { return entries.TryGetValue(key, out NSObject value) ? value : null; }
		}

		public NSObject this[string key]
		{
			get { return this[new NSString(key)]; }
		}

		public nuint Count
		{
			get { return (nuint)entries.Count; }
		}

		public NSObject[] Keys
		{
			get { return entries.Keys.ToArray(); }
		}

		public NSObject MutableCopy()
		{
			NSMutableDictionary copy = new NSMutableDictionary();
			foreach (var entry in entries)
				copy.Add(entry.Key, entry.Value);
			return copy;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return entries.GetEnumerator();
		}

		// Null when the file is missing or is not a readable property list.
		public static NSDictionary FromUrl(NSUrl url)
		{
			try
			{
				return FromPlist(Plist.PropertyListParser.Parse(new FileInfo(url.Path))) as NSDictionary;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public bool WriteToUrl(NSUrl url, bool atomically)
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(url.Path));
			string temp = url.Path + ".tmp";
			Plist.PropertyListParser.SaveAsXml(ToPlist(this), new FileInfo(temp));
			File.Move(temp, url.Path, true);
			return true;
		}

		static NSObject FromPlist(Plist.NSObject item)
		{
			switch (item)
			{
				case Plist.NSDictionary dict:
					NSMutableDictionary result = new NSMutableDictionary();
					foreach (var entry in dict)
						result.Add(new NSString(entry.Key), FromPlist(entry.Value));
					return result;
				case Plist.NSArray array:
					return new NSArray(array.Select(FromPlist).ToArray());
				case Plist.NSNumber number:
					return new NSNumber(number.isBoolean() ? number.ToBool() : number.isInteger() ? number.ToLong() : number.ToDouble());
				default:
					return new NSString(item.ToString());
			}
		}

		static Plist.NSObject ToPlist(NSObject item)
		{
			switch (item)
			{
				case NSDictionary dict:
					Plist.NSDictionary result = new Plist.NSDictionary();
					foreach (var entry in dict.entries)
						result.Add(entry.Key.ToString(), ToPlist(entry.Value));
					return result;
				case NSArray array:
					return new Plist.NSArray(array.Items.Select(ToPlist).ToArray());
				case NSNumber number:
					return Plist.NSObject.Wrap(number.Value);
				default:
					return new Plist.NSString(item.ToString());
			}
		}
	}

	public class NSMutableDictionary : NSDictionary
	{
		public new NSObject this[string key]
		{
			get { return base[key]; }
			set { entries[new NSString(key)] = value; }
		}

		public void Add(NSObject key, NSObject value)
		{
			entries[key] = value;
		}
	}

	public class NSUrl : NSObject
	{
		public string Path { get; }

		internal NSUrl(string path)
		{
			Path = path;
		}

		// Joins as NSURL does: slashes around the component do not make it absolute.
		public NSUrl Append(string pathComponent, bool isDirectory)
		{
			return new NSUrl(System.IO.Path.Combine(Path, pathComponent.Trim('/')));
		}
	}

	public enum NSSearchPathDirectory
	{
		AllLibrariesDirectory,
	}

	public enum NSSearchPathDomain
	{
		User,
	}

	public class NSFileManager : NSObject
	{
		public static NSFileManager DefaultManager { get; } = new NSFileManager();

		public NSUrl GetHomeDirectoryForCurrentUser()
		{
			return new NSUrl(Environment.GetEnvironmentVariable("HOME"));
		}

		// The user's Library folder, the only one asked for.
		public NSUrl[] GetUrls(NSSearchPathDirectory directory, NSSearchPathDomain domains)
		{
			return new[] { GetHomeDirectoryForCurrentUser().Append("Library", true) };
		}
	}

	public class NSBundle : NSObject
	{
		public static NSBundle MainBundle { get; } = new NSBundle();

		internal static string ResourcePath(string name)
		{
			return System.IO.Path.Combine(AppContext.BaseDirectory, name);
		}

		public NSObject ObjectForInfoDictionary(string key)
		{
			return NSDictionary.FromUrl(new NSUrl(ResourcePath("Info.plist")))?[key];
		}
	}

	public enum NSActivityOptions
	{
		UserInitiated,
	}

	public class NSProcessInfo : NSObject
	{
		public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();

		// The activity token; nothing here suspends the process, so it only stands for the activity.
		public NSObject BeginActivity(NSActivityOptions options, string reason)
		{
			return new NSObject();
		}
	}
}

namespace CoreGraphics
{
}
