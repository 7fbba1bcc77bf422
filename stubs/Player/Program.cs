// The start: does what the Unity player and the boot scene would do, and no more. It runs the game assembly's
// [RuntimeInitializeOnLoadMethod] methods, creates the boot object that starts the game (the initialization runner),
// steps frames at 60 a second, and ends on Application.Quit or after the frame count given as its argument.
using System;
using System.Linq;
using System.Reflection;
using TelraTia.Initialization;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		/// <summary>
		/// The frames stepped when no count is given.
		/// </summary>
		private const int DEFAULT_FRAME_COUNT = 600;

		public static int Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0]) : DEFAULT_FRAME_COUNT;

			RunInitializeOnLoadMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
			new GameObject("Initialization").AddComponent<InitializationRunner>();
			// The boot scene also holds the save manager's object, which SaveManager.Instance looks up by name: the parts
			// run after the scene loads (ValidatedTime) save only once it exists.
			new GameObject("SaveManager").AddComponent<SaveManager>();
			RunInitializeOnLoadMethods(RuntimeInitializeLoadType.AfterSceneLoad);

			for(int frame = 0; frame < frames && !UnityHost.QuitRequested; frame++)
			{
				UnityHost.Step();
			}
			UnityHost.SendApplicationQuit();
			return 0;
		}

		/// <summary>
		/// Calls the game's static methods marked to run at the given time of the load.
		/// </summary>
		private static void RunInitializeOnLoadMethods(RuntimeInitializeLoadType loadType)
		{
			Assembly game = typeof(InitializationRunner).Assembly;
			foreach(MethodInfo method in game.GetTypes().SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
			{
				RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
				if(attribute != null && attribute.loadType == loadType)
				{
					method.Invoke(null, null);
				}
			}
		}
	}
}
