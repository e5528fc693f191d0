// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy) and for the device behind it. The UnityPlayer class hands out one activity that
// logs every call, keeps the listener given to setListener and answers a video (cmd 6) or
// interstitial (cmd 7) request on the next frame through the listener's sendToUnity with cmd 8 or 9
// and AndroidBridge.AdResultFlag. Its mUnityPlayer view performs haptic feedback and answers true.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class AndroidBridge
    {
        // The flag the device reports for a watched video or interstitial: "1" rewards, "0" does not.
        public static string AdResultFlag = "1";

        // Every Java call made through the bridge, e.g. "currentActivity.receiveUnityMessage({\"cmd\":\"6\"})".
        public static readonly List<string> Calls = new List<string>();

        // Messages the device has sent to the listener, in order.
        public static readonly List<string> Sent = new List<string>();

        public static int HapticFeedbacks { get; private set; }

        public static AndroidJavaProxy Listener { get; private set; }

        static AndroidJavaObject activity;
        static List<string> pending = new List<string>();

        static AndroidBridge()
        {
            Engine.OnFrameStart += Deliver;
            Engine.OnReset += () =>
            {
                Calls.Clear();
                Sent.Clear();
                pending.Clear();
                HapticFeedbacks = 0;
                Listener = null;
                activity = null;
            };
        }

        internal static AndroidJavaObject Activity
        {
            get { return activity ??= new DeviceActivity(); }
        }

        internal static void Record(string objectName, string methodName, object[] args)
        {
            string line = objectName + "." + methodName + "(" + string.Join(", ", args) + ")";
            Calls.Add(line);
            Debug.Log("[Android] " + line);
        }

        static void Deliver()
        {
            if (pending.Count == 0)
                return;
            List<string> batch = pending;
            pending = new List<string>();
            foreach (string message in batch)
            {
                if (Listener == null)
                    continue;
                Sent.Add(message);
                try
                {
                    Listener.Invoke("sendToUnity", new object[] { message });
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }

        sealed class DeviceActivity : AndroidJavaObject
        {
            readonly AndroidJavaObject unityPlayer = new DeviceView();

            public DeviceActivity() : base("currentActivity")
            {
            }

            internal override object CallMethod(string methodName, object[] args)
            {
                switch (methodName)
                {
                    case "setListener":
                        Listener = (AndroidJavaProxy)args[0];
                        return null;
                    case "receiveUnityMessage":
                        Dictionary<string, string> message = JsonSerializer.Deserialize<Dictionary<string, string>>((string)args[0]);
                        string cmd;
                        message.TryGetValue("cmd", out cmd);
                        if (cmd == "6" || cmd == "7")
                            pending.Add(JsonSerializer.Serialize(new Dictionary<string, string> { { "cmd", cmd == "6" ? "8" : "9" }, { "flag", AdResultFlag } }));
                        return null;
                }
                return base.CallMethod(methodName, args);
            }

            internal override object GetField(string fieldName)
            {
                return fieldName == "mUnityPlayer" ? unityPlayer : base.GetField(fieldName);
            }
        }

        sealed class DeviceView : AndroidJavaObject
        {
            public DeviceView() : base("mUnityPlayer")
            {
            }

            internal override object CallMethod(string methodName, object[] args)
            {
                if (methodName != "performHapticFeedback")
                    return base.CallMethod(methodName, args);
                HapticFeedbacks++;
                return true;
            }
        }
    }

    public class AndroidJavaObject
    {
        private protected readonly string objectName;

        /// <summary>
        /// This constructor is internal and takes only a name, whereas Unity's AndroidJavaObject
        /// has a public constructor that takes a Java class name and constructor arguments, so
        /// script code here cannot create Java objects and only reaches the ones the bridge hands
        /// out.
        /// </summary>
        internal AndroidJavaObject(string objectName)
        {
            this.objectName = objectName;
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidBridge.Record(objectName, methodName, args);
            CallMethod(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            AndroidBridge.Record(objectName, methodName, args);
            return (ReturnType)CallMethod(methodName, args);
        }

        public FieldType Get<FieldType>(string fieldName) { return (FieldType)GetField(fieldName); }

        public FieldType GetStatic<FieldType>(string fieldName) { return (FieldType)GetStaticField(fieldName); }

        // Java answers a member the object does not have with an exception.
        internal virtual object CallMethod(string methodName, object[] args)
        {
            // Unity reports a Java error like this as an AndroidJavaException; here it is an
            // InvalidOperationException that carries the Java error text.
            throw new InvalidOperationException("java.lang.NoSuchMethodError: " + objectName + "." + methodName);
        }

        internal virtual object GetField(string fieldName)
        {
            throw new InvalidOperationException("java.lang.NoSuchFieldError: " + objectName + "." + fieldName);
        }

        internal virtual object GetStaticField(string fieldName)
        {
            throw new InvalidOperationException("java.lang.NoSuchFieldError: " + objectName + "." + fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        internal override object GetStaticField(string fieldName)
        {
            if (objectName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return AndroidBridge.Activity;
            return base.GetStaticField(fieldName);
        }
    }

    // Java calls reach the proxy's public method of the same name, as Unity invokes them.
    public class AndroidJavaProxy
    {
        /// <summary>
        /// The interface name is ignored here, unlike Unity, whose proxy keeps it as its
        /// javaInterface class.
        /// </summary>
        public AndroidJavaProxy(string javaInterface)
        {
        }

        /// <summary>
        /// Unity's Invoke is virtual, returns an AndroidJavaObject and matches the arguments,
        /// whereas this one returns nothing, cannot be overridden and looks the method up by name
        /// alone.
        /// </summary>
        public void Invoke(string methodName, object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
            if (method == null)
                throw new InvalidOperationException("No such proxy method: " + GetType().Name + "." + methodName);
            method.Invoke(this, args);
        }
    }
}
