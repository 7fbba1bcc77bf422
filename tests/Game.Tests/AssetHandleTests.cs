/*
 * Checks the asset loader's handles. Two handles of one key load once and share the asset, and the
 * asset stays until the last handle is disposed. A missing key is logged and its handle disposed,
 * and a menu asset is ready synchronously once its bundle has loaded.
 */
using Landano.Assets;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Asset handles from the AssetLoader: shared by key, counted, freed with the last.
	/// </summary>
	public class AssetHandleTests : GameTest
	{
		private const string KEY = "Localization/Strings.json";

		[Fact]
		public void HandlesOfOneKeyShareTheAssetUntilTheLastIsDisposed()
		{
			IAssetHandle<TextAsset> first = AssetLoader.Instance.LoadAssetAsync<TextAsset>(KEY);
			IAssetHandle<TextAsset> second = AssetLoader.Instance.LoadAssetAsync<TextAsset>(KEY);
			int loaded = 0;
			first.Loaded += handle => loaded++;
			first.Load();
			second.Load();
			// Loading finishes on the next engine step, so the asset is still null here.
			Assert.Null(first.Asset);

			UnityHost.Step();
			TextAsset asset = first.Asset;
			Assert.Equal(1, loaded);
			Assert.NotNull(asset);
			Assert.Same(asset, second.Asset);

			first.Dispose();
			// With one handle left, Resources still returns the same object; after the last
			// dispose it returns a different one.
			Assert.Same(asset, Resources.Load("Localization/Strings"));

			second.Dispose();
			Assert.Null(second.Asset);
			Assert.NotSame(asset, Resources.Load("Localization/Strings"));
		}

		[Fact]
		public void AMissingKeyIsReportedAndItsHandleDisposed()
		{
			IAssetHandle<TextAsset> handle = AssetLoader.Instance.LoadAssetAsync<TextAsset>("Nothing/Here.txt");
			bool disposed = false;
			handle.Disposed += h => disposed = true;
			handle.Load();

			UnityHost.Step();

			Assert.True(disposed);
			Assert.False(handle.IsLoaded);
			// The logged key has lost its .txt extension, the form it takes in Resources.
			Assert.Contains(Log, line => line.Contains("Resources does not contain the requested key (\"Nothing/Here\")"));
		}

		[Fact]
		public void AMenuAssetIsThereAsSoonAsItsLoadReturns()
		{
			AssetLoader.Instance.LoadMenuBundle();
			Assert.False(AssetLoader.Instance.IsMenuBundleLoaded);
			UnityHost.Step();

			IAssetHandle<Texture2D> handle = AssetLoader.Instance.LoadMenuAsset<Texture2D>("Assets/BundleSources/menu/Textures/MainMenu/MainMenu_BackgroundSlice_01.png");
			handle.Load();

			// No step has run since Load, yet the asset is already there.
			Assert.True(handle.IsLoaded);
			Assert.NotNull(handle.Asset);
		}
	}
}
