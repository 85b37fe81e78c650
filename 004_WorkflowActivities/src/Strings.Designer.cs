namespace WorkflowActivities {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(ResourceKeyLookup.sp(20568), typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo ResourceCulture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string LocalizedText20551 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(20551), resourceCulture);
            }
        }
        
        internal static string LocalizedText20636 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(20636), resourceCulture);
            }
        }
        
        internal static string LocalizedText20718 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(20718), resourceCulture);
            }
        }
        
        internal static string LocalizedText20697 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(20697), resourceCulture);
            }
        }
        
        internal static string LocalizedText21297 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21297), resourceCulture);
            }
        }
        
        internal static string LocalizedText21286 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21286), resourceCulture);
            }
        }
        
        internal static string LocalizedText21255 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21255), resourceCulture);
            }
        }
        
        internal static string LocalizedText21324 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21324), resourceCulture);
            }
        }
        
        internal static string LocalizedText21399 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21399), resourceCulture);
            }
        }
        
        internal static string LocalizedText21377 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21377), resourceCulture);
            }
        }
        
        internal static string LocalizedText21495 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21495), resourceCulture);
            }
        }
        
        internal static string LocalizedText21450 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21450), resourceCulture);
            }
        }
        
        internal static string LocalizedText21053 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21053), resourceCulture);
            }
        }
        
        internal static string LocalizedText21027 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21027), resourceCulture);
            }
        }
        
        internal static string LocalizedText21002 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21002), resourceCulture);
            }
        }
        
        internal static string LocalizedText21110 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21110), resourceCulture);
            }
        }
        
        internal static string LocalizedText21086 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21086), resourceCulture);
            }
        }
        
        internal static string LocalizedText21065 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21065), resourceCulture);
            }
        }
        
        internal static string LocalizedText21164 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21164), resourceCulture);
            }
        }
        
        internal static string LocalizedText21139 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21139), resourceCulture);
            }
        }
        
        internal static string LocalizedText21126 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21126), resourceCulture);
            }
        }
        
        internal static string LocalizedText21227 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21227), resourceCulture);
            }
        }
        
        internal static string LocalizedText21223 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21223), resourceCulture);
            }
        }
        
        internal static string LocalizedText21191 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21191), resourceCulture);
            }
        }
        
        internal static string LocalizedText21794 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21794), resourceCulture);
            }
        }
        
        internal static string LocalizedText21780 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21780), resourceCulture);
            }
        }
        
        internal static string LocalizedText21856 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21856), resourceCulture);
            }
        }
        
        internal static string LocalizedText21832 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21832), resourceCulture);
            }
        }
        
        internal static string LocalizedText21825 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21825), resourceCulture);
            }
        }
        
        internal static string LocalizedText21906 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21906), resourceCulture);
            }
        }
        
        internal static string LocalizedText21986 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21986), resourceCulture);
            }
        }
        
        internal static string LocalizedText21978 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21978), resourceCulture);
            }
        }
        
        internal static string LocalizedText21556 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21556), resourceCulture);
            }
        }
        
        internal static string LocalizedText21532 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21532), resourceCulture);
            }
        }
        
        internal static string LocalizedText21513 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21513), resourceCulture);
            }
        }
        
        internal static string LocalizedText21609 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21609), resourceCulture);
            }
        }
        
        internal static string LocalizedText21688 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21688), resourceCulture);
            }
        }
        
        internal static string LocalizedText21678 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21678), resourceCulture);
            }
        }
        
        internal static string LocalizedText21633 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21633), resourceCulture);
            }
        }
        
        internal static string LocalizedText21721 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21721), resourceCulture);
            }
        }
        
        internal static string LocalizedText21706 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(21706), resourceCulture);
            }
        }
        
        internal static string LocalizedText22322 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22322), resourceCulture);
            }
        }
        
        internal static string LocalizedText22298 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22298), resourceCulture);
            }
        }
        
        internal static string LocalizedText22282 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22282), resourceCulture);
            }
        }
        
        internal static string LocalizedText22395 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22395), resourceCulture);
            }
        }
        
        internal static string LocalizedText22377 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22377), resourceCulture);
            }
        }
        
        internal static string LocalizedText22367 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22367), resourceCulture);
            }
        }
        
        internal static string LocalizedText22357 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22357), resourceCulture);
            }
        }
        
        internal static string LocalizedText22461 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22461), resourceCulture);
            }
        }
        
        internal static string LocalizedText22436 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22436), resourceCulture);
            }
        }
        
        internal static string LocalizedText22402 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22402), resourceCulture);
            }
        }
        
        internal static string LocalizedText22513 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22513), resourceCulture);
            }
        }
        
        internal static string LocalizedText22502 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22502), resourceCulture);
            }
        }
        
        internal static string LocalizedText22492 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22492), resourceCulture);
            }
        }
        
        internal static string LocalizedText22478 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22478), resourceCulture);
            }
        }
        
        internal static string LocalizedText22079 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22079), resourceCulture);
            }
        }
        
        internal static string LocalizedText22051 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22051), resourceCulture);
            }
        }
        
        internal static string LocalizedText22017 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22017), resourceCulture);
            }
        }
        
        internal static string LocalizedText22119 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22119), resourceCulture);
            }
        }
        
        internal static string LocalizedText22088 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22088), resourceCulture);
            }
        }
        
        internal static string LocalizedText22201 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22201), resourceCulture);
            }
        }
        
        internal static string LocalizedText22197 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22197), resourceCulture);
            }
        }
        
        internal static string LocalizedText22179 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22179), resourceCulture);
            }
        }
        
        internal static string LocalizedText22172 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22172), resourceCulture);
            }
        }
        
        internal static string LocalizedText22165 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22165), resourceCulture);
            }
        }
        
        internal static string LocalizedText22255 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22255), resourceCulture);
            }
        }
        
        internal static string LocalizedText22235 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22235), resourceCulture);
            }
        }
        
        internal static string LocalizedText22230 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22230), resourceCulture);
            }
        }
        
        internal static string LocalizedText22811 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22811), resourceCulture);
            }
        }
        
        internal static string LocalizedText22898 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22898), resourceCulture);
            }
        }
        
        internal static string LocalizedText22856 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22856), resourceCulture);
            }
        }
        
        internal static string LocalizedText22948 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22948), resourceCulture);
            }
        }
        
        internal static string LocalizedText23028 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23028), resourceCulture);
            }
        }
        
        internal static string LocalizedText22997 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22997), resourceCulture);
            }
        }
        
        internal static string LocalizedText22571 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22571), resourceCulture);
            }
        }
        
        internal static string LocalizedText22552 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22552), resourceCulture);
            }
        }
        
        internal static string PrintingLogMessage {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22530), resourceCulture);
            }
        }
        
        internal static string PrintingActivityName {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22633), resourceCulture);
            }
        }
        
        internal static string LocalizedText22602 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22602), resourceCulture);
            }
        }
        
        internal static string LocalizedText22688 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22688), resourceCulture);
            }
        }
        
        internal static string SelectDefaultPrinterActivityName {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22666), resourceCulture);
            }
        }
        
        internal static string LocalizedText22755 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22755), resourceCulture);
            }
        }
        
        internal static string LocalizedText22731 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(22731), resourceCulture);
            }
        }
        
        internal static string LocalizedText23357 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23357), resourceCulture);
            }
        }
        
        internal static string LocalizedText23321 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23321), resourceCulture);
            }
        }
        
        internal static string LocalizedText23301 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23301), resourceCulture);
            }
        }
        
        internal static string LocalizedText23392 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23392), resourceCulture);
            }
        }
        
        internal static string LocalizedText23363 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23363), resourceCulture);
            }
        }
        
        internal static string LocalizedText23464 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23464), resourceCulture);
            }
        }
        
        internal static string LocalizedText23441 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23441), resourceCulture);
            }
        }
        
        internal static string LocalizedText23538 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23538), resourceCulture);
            }
        }
        
        internal static string LocalizedText23504 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23504), resourceCulture);
            }
        }
        
        internal static string LocalizedText23488 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23488), resourceCulture);
            }
        }
        
        internal static string LocalizedText23092 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23092), resourceCulture);
            }
        }
        
        internal static string ValidateDirectPrinterActivityName {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23066), resourceCulture);
            }
        }
        
        internal static string LocalizedText23152 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23152), resourceCulture);
            }
        }
        
        internal static string LocalizedText23119 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23119), resourceCulture);
            }
        }
        
        internal static string LocalizedText23198 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23198), resourceCulture);
            }
        }
        
        internal static string LocalizedText23273 {
            get {
                return ResourceManager.GetString(ResourceKeyLookup.sp(23273), resourceCulture);
            }
        }
        
        internal static string GetDevicePropertiesInfo {
            get {
                return ResourceManager.GetString("GetDevicePropertiesInfo", resourceCulture);
            }
        }
        
        internal static string NotFound {
            get {
                return ResourceManager.GetString("NotFound", resourceCulture);
            }
        }
        
        internal static string DataLoggingActivityName {
            get {
                return ResourceManager.GetString("DataLoggingActivityName", resourceCulture);
            }
        }
    }
}
