namespace NortaVio.DSS.Common.Notification.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class SQLCommands {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SQLCommands() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NortaVio.DSS.Common.Notification.Properties.SQLCommands", typeof(SQLCommands).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string DeleteFixedDestination {
            get {
                return ResourceManager.GetString("DeleteFixedDestination", resourceCulture);
            }
        }
        
        internal static string DeleteNotifierFromDB {
            get {
                return ResourceManager.GetString("DeleteNotifierFromDB", resourceCulture);
            }
        }
        
        internal static string DeletePlugin {
            get {
                return ResourceManager.GetString("DeletePlugin", resourceCulture);
            }
        }
        
        internal static string DropAuditDBTemplate {
            get {
                return ResourceManager.GetString("DropAuditDBTemplate", resourceCulture);
            }
        }
        
        internal static string GetNotifierByID {
            get {
                return ResourceManager.GetString("GetNotifierByID", resourceCulture);
            }
        }
        
        internal static string GetNotifierIDByNotifierTypeID {
            get {
                return ResourceManager.GetString("GetNotifierIDByNotifierTypeID", resourceCulture);
            }
        }
        
        internal static string GetNotifierTypeIDByName {
            get {
                return ResourceManager.GetString("GetNotifierTypeIDByName", resourceCulture);
            }
        }
        
        internal static string GetPluginIDByPluginTypeName {
            get {
                return ResourceManager.GetString("GetPluginIDByPluginTypeName", resourceCulture);
            }
        }
        
        internal static string GetPluginTypeIDByName {
            get {
                return ResourceManager.GetString("GetPluginTypeIDByName", resourceCulture);
            }
        }
        
        internal static string InsertFixedDestination {
            get {
                return ResourceManager.GetString("InsertFixedDestination", resourceCulture);
            }
        }
        
        internal static string InsertNotifierIntoDB {
            get {
                return ResourceManager.GetString("InsertNotifierIntoDB", resourceCulture);
            }
        }
        
        internal static string InsertPlugin {
            get {
                return ResourceManager.GetString("InsertPlugin", resourceCulture);
            }
        }
        
        internal static string InsertPluginType {
            get {
                return ResourceManager.GetString("InsertPluginType", resourceCulture);
            }
        }
        
        internal static string SelectAllNotifiers {
            get {
                return ResourceManager.GetString("SelectAllNotifiers", resourceCulture);
            }
        }
        
        internal static string SelectAllPlugins {
            get {
                return ResourceManager.GetString("SelectAllPlugins", resourceCulture);
            }
        }
        
        internal static string SelectEventByID {
            get {
                return ResourceManager.GetString("SelectEventByID", resourceCulture);
            }
        }
        
        internal static string SelectEventIDs {
            get {
                return ResourceManager.GetString("SelectEventIDs", resourceCulture);
            }
        }
        
        internal static string SelectEventsFromDB {
            get {
                return ResourceManager.GetString("SelectEventsFromDB", resourceCulture);
            }
        }
        
        internal static string SelectFixedDestinations {
            get {
                return ResourceManager.GetString("SelectFixedDestinations", resourceCulture);
            }
        }
        
        internal static string SelectFixedDestinationsByDestination {
            get {
                return ResourceManager.GetString("SelectFixedDestinationsByDestination", resourceCulture);
            }
        }
        
        internal static string SelectFormatterTemplates {
            get {
                return ResourceManager.GetString("SelectFormatterTemplates", resourceCulture);
            }
        }
        
        internal static string SelectNotifierByID {
            get {
                return ResourceManager.GetString("SelectNotifierByID", resourceCulture);
            }
        }
        
        internal static string SelectNotifierIDFromDB {
            get {
                return ResourceManager.GetString("SelectNotifierIDFromDB", resourceCulture);
            }
        }
        
        internal static string SelectNotifierIDs {
            get {
                return ResourceManager.GetString("SelectNotifierIDs", resourceCulture);
            }
        }
        
        internal static string SelectPluginByID {
            get {
                return ResourceManager.GetString("SelectPluginByID", resourceCulture);
            }
        }
        
        internal static string UpdateEventByID {
            get {
                return ResourceManager.GetString("UpdateEventByID", resourceCulture);
            }
        }
        
        internal static string UpdateFormatterTemplate {
            get {
                return ResourceManager.GetString("UpdateFormatterTemplate", resourceCulture);
            }
        }
        
        internal static string UpdateNotifierBeginning {
            get {
                return ResourceManager.GetString("UpdateNotifierBeginning", resourceCulture);
            }
        }
        
        internal static string UpdateNotifierEnding {
            get {
                return ResourceManager.GetString("UpdateNotifierEnding", resourceCulture);
            }
        }
        
        internal static string UpdatePlugin {
            get {
                return ResourceManager.GetString("UpdatePlugin", resourceCulture);
            }
        }
    }
}
