/*
 * Supplies the app's font family names and a set of device-scaled font, label, entry and switch
 * sizes. The names are compile-time constants, several of them aliases of the same two families.
 * The sizes live in private static fields that read as zero until InitValues runs. InitValues
 * fills them from ModelSettings.ScaleUniform and, on phones, an extra MobileScale multiplier.
 * Callers must run InitValues before reading any size, and run it again after changing
 * MobileScale.
 */
namespace Dementia
{
    public class RxFonts
    {
        public const string FontnameThick = "DIN-Medium";
        public const string FontnameThin = "DIN-Regular";
        public const string FontnameItalic = "DINOT-Italic";
        /// <summary>
        /// These aliases all resolve to one of the two base family names above, so renaming a base
        /// name changes every alias with it.
        /// </summary>
        public const string FontFamilyMediumName = FontnameThick;
        public const string Din_Medium = FontnameThick;
        public const string DIN_Medium = FontnameThick;
        public const string FontDin = FontnameThick;
        public const string FontFamilyRegularName = FontnameThin;
        public const string Din_Regular = FontnameThin;
        public const string FontName = FontnameThin;

        /// <summary>
        /// Each backing field is set only by InitValues; before that call every size getter returns
        /// 0.
        /// </summary>
        private static int _FontsizeXXL;
        private static int _FontsizeXL;
        private static int _FontsizeL;
        private static int _FontsizeM;
        private static int _FontsizeMPlus;
        private static int _FontsizeS;
        private static int _FontsizeXS;
        private static int _FontsizeBtnM;
        private static int _FontsizeTime;
        private static double _LabelSizeS;
        private static double _LabelSizeM;
        private static double _EntrySizeM;
        private static double _SwitchSizeM;
        private static double _LabelSizeMPlus;
        private static double _LabelSizeL;
        private static double _LabelSizeXL;

        /// <summary>
        /// Every size property is read-only and simply exposes its backing field.
        /// </summary>
        public static int FontsizeXXL
        {
            get
            {
                return _FontsizeXXL;
            }
        }

        public static int FontsizeXL {
            get{return _FontsizeXL;}
        }

        public static int FontsizeL {
            get{return _FontsizeL;}
        }

        public static int FontsizeM {
            get{return _FontsizeM;}
        }

        public static int FontsizeMPlus {
            get{return _FontsizeMPlus;}
        }

        public static int FontsizeS {
            get{ return _FontsizeS;}
        }

        public static int FontsizeXS {
            get{ return _FontsizeXS;}
        }

        public static int FontsizeBtnM {
            get{ return _FontsizeBtnM;}
        }

        public static int FontsizeTime {
            get{ return _FontsizeTime;}
        }

        public static double LabelSizeS {
            get{ return _LabelSizeS;}
        }

        public static double LabelSizeM {
            get{ return _LabelSizeM;}
        }

        public static double LabelSizeMPlus {
            get{ return _LabelSizeMPlus;}
        }

        public static double EntrySizeM {
            get{ return _EntrySizeM;}
        }

        public static double SwitchSizeM {
            get{ return _SwitchSizeM;}
        }

        public static double LabelSizeL
        {
            get{ return _LabelSizeL;}
        }

        public static double LabelSizeXL
        {
            get{ return _LabelSizeXL;}
        }

        /// <summary>
        /// Recomputes every size from fixed base values, so calling it again after a scale change
        /// refreshes all of them.
        /// </summary>
        public static void InitValues(){
            // Only the phone idiom gets the extra multiplier; tablets and other idioms use 1.
            double mobileScale = (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Phone) ? MobileScale : 1;
            // The two largest font sizes skip the phone multiplier and use the uniform scale
            // alone.
            _FontsizeXXL = ModelSettings.ScaleUniform (50);
            _FontsizeXL = ModelSettings.ScaleUniform (38);
            // The cast truncates rather than rounds. If ScaleUniform(19) returned 19, a phone
            // would give 19 × 1.5 = 28.5, stored as 28.
            _FontsizeL = (int)(ModelSettings.ScaleUniform (22) * mobileScale);
            _FontsizeM = (int)(ModelSettings.ScaleUniform (16) * mobileScale);
            _FontsizeMPlus = (int)(ModelSettings.ScaleUniform (19) * mobileScale);
            _FontsizeS = (int)(ModelSettings.ScaleUniform (14) * mobileScale);
            _FontsizeXS = (int)(ModelSettings.ScaleUniform (10) * mobileScale);
            _FontsizeBtnM = (int)(ModelSettings.ScaleUniform (22) * mobileScale);
            _FontsizeTime = (int)(ModelSettings.ScaleUniform (20) * mobileScale);
            // Label, entry and switch sizes stay doubles, so no truncation happens. The small and
            // medium label sizes share the same base of 28.
            _LabelSizeS = ModelSettings.ScaleUniform (28) * mobileScale;
            _LabelSizeM = ModelSettings.ScaleUniform (28) * mobileScale;
            _LabelSizeMPlus = ModelSettings.ScaleUniform (38) * mobileScale;
            _EntrySizeM = ModelSettings.ScaleUniform (38) * mobileScale;
            _SwitchSizeM = ModelSettings.ScaleUniform (42) * mobileScale;
            _LabelSizeL = ModelSettings.ScaleUniform (48) * mobileScale;
            _LabelSizeXL = ModelSettings.ScaleUniform (60) * mobileScale;
        }
        /// <summary>
        /// InitValues reads this field at the moment it is called, so later assignments do nothing
        /// until InitValues runs again.
        /// </summary>
        public static double MobileScale = 1.5;

    }
}
