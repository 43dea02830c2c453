/*
 * Declares the Android application object. Its manifest attributes request a large heap,
 * right-to-left support, the app label, theme and icon, and allow cleartext network traffic, while
 * startup is left to the base class.
 */
using Android.App;
using Android.Runtime;
using Android.Content.PM;
using Android.OS;
using System;

using Com.Evletro.Common.Droid;
using ZXing.Net.Mobile.Forms.Android;

namespace PelnoTec.Droid
{
	[Application(
		LargeHeap = true,
		SupportsRtl = true,
		Label = "@string/app_name",
        Theme = "@style/Theme.Companion",
        Icon = "@drawable/icon",
        UsesCleartextTraffic = true
    )]
	public class CysaBexApplication : CommonApplication
	{	        
        public CysaBexApplication() {}
        /// <summary>
        /// Constructor the Android runtime calls when wrapping an already existing Java object.
        /// </summary>
        protected CysaBexApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void OnCreate()
        {
            base.OnCreate();
        }
    }
}
