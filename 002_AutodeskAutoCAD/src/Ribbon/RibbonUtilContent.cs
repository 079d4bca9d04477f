/*
 * Static values that ribbon content binds to: availability flags read from a system variable and
 * from the product's machine registry key, and display strings taken from localized resources. The
 * formatted strings fill their resource text with product or company names. They fall back to the
 * raw resource text when formatting fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows;
using Autodesk.Internal.Windows;
using Autodesk.AutoCAD.Windows.Data;
using ResXResource = Autodesk.AutoCAD.Windows.ResxResource;
using System.Windows.Automation.Peers;

namespace Autodesk.AutoCAD.Ribbon
{
    public static class RibbonUtilContent
    {
        /// <summary>
        /// Check if Online backup is on so that user can sync their file with Online service .
        /// </summary>
        public static bool IsOnlineDwgSyncAvailable
        {
            get
            {
                // The system variable's value must be boxed as Int16, and any nonzero state counts
                // as available.
                Int16 state = (Int16)Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.SystemVariables["ONLINEDWGSYNCSTATE"].Value;
                if (state == 0)
                    return false;
                else
                    return true;
            }
        }

        public static bool IsSampleLocalAvailable
        {
            get
            {
                RegistryKey pKey = Registry.LocalMachine.OpenSubKey(HostApplicationServices.Current.MachineRegistryProductRootKey);
                // Only whether the value exists is tested, not what it holds.
                if (null == pKey.GetValue("SampleFolder"))
                    return false;
                return true;
            }
        }

        public static bool IsSampleOnlineAvailable
        {
            get
            {
                RegistryKey pKey = Registry.LocalMachine.OpenSubKey(HostApplicationServices.Current.MachineRegistryProductRootKey);
                if (null == pKey.GetValue("SampleOnline"))
                    return false;
                return true;
            }
        }

        public static bool IsSampleAvailable
        {
            get
            {
                // Short-circuits: the online entry is read only when no local sample folder is
                // listed.
                return IsSampleLocalAvailable || IsSampleOnlineAvailable;
            }
        }

        public static string AboutProductName
        {
            get
            {
                try
                {
                    // The resource text is formatted with the branding name and a null second
                    // argument. Any exception, from the branding call or the format, returns the
                    // unformatted resource text.
                    string res = string.Format(ResXResource.GetString("AboutProductName"), Autodesk.AutoCAD.Internal.Utils.GetProductbrandingName(), null);
                    return res;
                }
                catch
                {
                    return ResXResource.GetString("AboutProductName");
                }
            }
        }

        public static string CompanyName
        {
            get
            {
                string name = HostApplicationServices.Current.CompanyName;
                string adsk = ResXResource.GetString("AdskCompanyType");
                // Every occurrence of the company-type resource text is removed from the host's
                // company name, not only a trailing one.
                return name.Replace(adsk, "");
            }
        }

        public static string ConnectWithProduct
        {
            get
            {
                try
                {
                    // CompanyName is computed inside the try, so its failures also fall back to
                    // the raw resource text.
                    return string.Format(ResXResource.GetString("ConnectWithProduct"), CompanyName);
                }
                catch
                {
                    return ResXResource.GetString("ConnectWithProduct");
                }
            }
        }

        /// <summary>
        /// Product name on the web.
        /// </summary>
        public static string ProductOnTheWeb
        {
            get
            {
                try
                {
                    // Same fallback pattern, filling the resource text with the host product name.
                    string res = string.Format(ResXResource.GetString("ProductOnTheWeb"), HostApplicationServices.Current.Product);
                    return res;
                }
                catch
                {
                    return ResXResource.GetString("ProductOnTheWeb");
                }
            }
        }

        public static string ProductOnYouTube
        {
            get
            {
                // This property and the ones after it return resource text directly, with no
                // formatting or fallback.
                return ResXResource.GetString("ProductOnYouTube");
            }
        }

        public static string ProductOnFacebook
        {
            get
            {
                return ResXResource.GetString("ProductOnFacebook");
            }
        }

        public static string ProductOnTwitter
        {
            get
            {
                return ResXResource.GetString("ProductOnTwitter");
            }
        }

        public static string AutodeskSubscriptionCenter
        {
            get
            {
                return ResXResource.GetString("AutodeskSubscriptionCenter");
            }
        }

        public static string AutodeskHardwareCertification
        {
            get
            {
                return ResXResource.GetString("AutodeskHardwareCertification");
            }
        }
    }
}
