// The ids of the app's Android resources (Resources/), as the Android build generates Resource.designer.cs.
[assembly: global::Android.Runtime.ResourceDesignerAttribute("Dementia.Droid.Resource", IsApplication = true)]

namespace Dementia.Droid
{
	public partial class Resource
	{
		public partial class Id
		{
			public const int imgIcon = 0x7f050000;
			public const int tabText = 0x7f050001;
		}

		public partial class Layout
		{
			public const int TabView = 0x7f030000;
		}
	}
}
