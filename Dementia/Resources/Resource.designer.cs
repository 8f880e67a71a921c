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

		public partial class Raw
		{
			public const int sndalarm1 = 0x7f040000;
			public const int sndalarm2 = 0x7f040001;
			public const int sndalarm3 = 0x7f040002;
			public const int sndalarm4 = 0x7f040003;
			public const int sndcall1 = 0x7f040004;
			public const int sndcall2 = 0x7f040005;
			public const int sndcall3 = 0x7f040006;
			public const int sndcards = 0x7f040007;
			public const int sndchat1 = 0x7f040008;
			public const int sndchat2 = 0x7f040009;
			public const int sndchat3 = 0x7f04000a;
			public const int sndspelfout = 0x7f04000b;
			public const int sndspelgoed = 0x7f04000c;
			public const int sndspelwin = 0x7f04000d;
		}

		public partial class Layout
		{
			public const int TabView = 0x7f030000;
		}
	}
}
