/*
 * Tests the shared text helpers (obscene-word check, AES and pass-through string encryption, CSV
 * grid splitting) and the list, collection, transform, tk2d and TextMeshPro extension methods.
 * Tweened calls are driven by EngineLoop.Run, which advances time so that fades, splines and
 * completion callbacks can be checked at chosen points. Each test builds its own objects and
 * shares no state with the others.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Utils.Censure;
using Common.Utils.Encryption;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Text utilities and the list/collection/transform/tk2d/TextMeshPro extensions.</summary>
public class UtilitiesTests : EngineTest
{
    /// <summary>The caller's part: AESEncryptionService leaves its keys to the subclass that uses it.</summary>
    private class KeyedAes : AESEncryptionService
    {
        /// <summary>
        /// Both arrays are built from the seed, so two instances with equal seeds produce equal
        /// arrays and different seeds produce different ones.
        /// </summary>
        private readonly byte[] _key, _iv;
        /// <summary>
        /// With seed 1, _key holds the 32 bytes 1..32 and _iv holds the 20 values i*7 for i from 1
        /// to 20, each cast to a byte.
        /// </summary>
        public KeyedAes(byte seed) { _key = Enumerable.Range(seed, 32).Select(i => (byte)i).ToArray(); _iv = Enumerable.Range(seed, 20).Select(i => (byte)(i * 7)).ToArray(); }
        public override byte[] GetPublicKey() => _key;
        protected override byte[] GetPrivateKey() => _iv;
    }

    [Fact]
    public void CensorCatchesADictionaryWordAtTheStartOrAfterAPrefixAndPassesCleanNames()
    {
        // The empty string is included to show that blank input is not flagged.
        foreach (string name in new[] { "Мурзик", "Kitty", "Анна", "Tom and Jerry", "" })
            Assert.False(Censor.ContainsObsceneLanguage(name), name);
        // "[eеё] ?[бb6]" is one of the dictionary's words; "[зz3] ?[аa] ?" one of its prefixes.
        Assert.True(Censor.ContainsObsceneLanguage("EB"));
        // The prefix, then a space, then the word is still caught.
        Assert.True(Censor.ContainsObsceneLanguage("за eb"));
    }

    [Fact]
    public void AesRoundTripsWithItsKeysAndNoEncryptionPassesThrough()
    {
        IAESEncryptionService aes = new KeyedAes(1);
        const string plain = "{\"coins\":12,\"name\":\"Мурзик\"}";
        string cipher = aes.EncryptString(plain);
        Assert.NotEqual(plain, cipher);
        // FromBase64String throws on malformed input, so this line asserts that the ciphertext is
        // valid Base64.
        System.Convert.FromBase64String(cipher);
        Assert.Equal(plain, aes.DecryptString(cipher));
        // A service built from another seed must not recover the plain text.
        Assert.NotEqual(plain, new KeyedAes(2).DecryptString(cipher));
        // Input that is not Base64 yields an empty string instead of an exception.
        Assert.Equal(string.Empty, aes.DecryptString("not base64!"));

        IEncryptionService none = new NoEncryptionService();
        Assert.Equal(plain, none.EncryptString(plain));
        Assert.Equal(plain, none.DecryptString(plain));
    }

    [Fact]
    public void CsvGridSplitsQuotedFieldsIntoColumnsAndRows()
    {
        // The grid is indexed [column, row]. The quoted field keeps its comma, and each doubled
        // quote collapses to a single quote.
        string[,] grid = CSVReader.SplitCsvGrid("key,en,ru\nhello,\"Hi, \"\"cat\"\"\",Привет\nbye,Bye");
        Assert.Equal(3, grid.GetLength(0));
        Assert.Equal(3, grid.GetLength(1));
        Assert.Equal(new[] { "key", "en", "ru" }, new[] { grid[0, 0], grid[1, 0], grid[2, 0] });
        Assert.Equal(new[] { "hello", "Hi, \"cat\"", "Привет" }, new[] { grid[0, 1], grid[1, 1], grid[2, 1] });
        // The width comes from the widest row, so the two-field row leaves its third cell null.
        Assert.Equal(new[] { "bye", "Bye", null }, new[] { grid[0, 2], grid[1, 2], grid[2, 2] });

        // Windows line ends give the same columns as "\n".
        grid = CSVReader.SplitCsvGrid("id,en\r\ncat,Cat\r\ndog,Dog\r\n");
        Assert.Equal(2, grid.GetLength(0));
        // Row 2 still holds "dog", so the "\r" characters do not shift the rows.
        Assert.Equal(new[] { "dog", "Dog" }, new[] { grid[0, 2], grid[1, 2] });
    }

    [Fact]
    public void ListAndCollectionExtensionsFollowTheirRules()
    {
        var list = new List<int> { 1, 2, 3, 4, 5 };
        for (int i = 0; i < 50; i++) Assert.Contains(list.GetRandomItem(), list);
        int removed = list.RemoveRandomItem();
        Assert.Equal(4, list.Count);
        Assert.DoesNotContain(removed, list);
        // Only the first element that matches is removed, and the return value reports whether any
        // matched.
        Assert.True(list.RemoveFirst(x => x > 0));
        Assert.False(list.RemoveFirst(x => x > 100));
        Assert.Equal(3, list.Count);
        var before = list.ToList();
        list.Shuffle();
        // Shuffle reorders the list in place and keeps the same elements.
        Assert.Equal(before.OrderBy(x => x), list.OrderBy(x => x));
        // On an empty list the methods return the element type's default, 0 for int and null for
        // string, instead of throwing.
        Assert.Equal(0, new List<int>().GetRandomItem());
        Assert.Null(new List<string>().RemoveRandomItem());

        Assert.True(((List<int>)null).IsNullOrEmpty());
        Assert.True(new List<int>().IsNullOrEmpty());
        Assert.False(list.IsNullOrEmpty());
        Assert.True(((int[])null).IsNullOrEmpty());
        Assert.True(new Dictionary<int, int>().IsNullOrEmpty());
        Assert.False(new[] { 1 }.IsNullOrEmpty());
    }

    [Fact]
    public void TransformExtensionsPlaceAlignAndMove()
    {
        var camera = new GameObject("Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        var row = new GameObject("Row");
        row.transform.position = new Vector3(5f, 1f, 0f);
        var children = Enumerable.Range(0, 4).Select(i => row.Child("c" + i)).ToArray();
        children[2].SetActive(false);
        children[2].transform.localPosition = new Vector3(7f, 0f, 0f);
        // Active children are centred 2 apart, giving -2, 0 and 2. The inactive child keeps its x
        // of 7.
        row.transform.AlignChildsByX(2f);
        Assert.Equal(new[] { -2f, 0f, 7f, 2f }, children.Select(c => c.transform.localPosition.x));
        // The root counts as depth 1 and each parent adds one.
        Assert.Equal(1, row.transform.GetDepthLevel());
        Assert.Equal(2, children[0].transform.GetDepthLevel());

        row.transform.SetTopZ();
        // With the camera at z -10, SetTopZ puts the row at z -9.
        Assert.Equal(-9f, row.transform.position.z);
        row.transform.SetX(1f);
        row.transform.SetY(2f);
        // SetX and SetY change a single axis and keep z at -9.
        Assert.Equal(new Vector3(1f, 2f, -9f), row.transform.position);

        GameObject source = new GameObject("Source");
        source.transform.position = new Vector3(3f, 3f, 3f);
        source.transform.localScale = Vector3.one * 4f;
        Transform copy = row.transform.InstantiateAsChild(source);
        Assert.Same(row.transform, copy.parent);
        // The copy is reset to local zero position and unit scale, whatever the source's position
        // and scale of 4.
        Assert.Equal(Vector3.zero, copy.localPosition);
        Assert.Equal(Vector3.one, copy.localScale);

        var mover = new GameObject("Mover").transform;
        mover.position = new Vector3(0f, 0f, 2f);
        Vector3[] path = mover.GetPathToPosition(new Vector3(4f, 4f, 2f));
        Assert.Equal(new Vector3(4f, 4f, 2f), path[1]);
        Assert.Equal(2f, path[0].x);
        // The midpoint x lies halfway along the move. Its y falls in one of two bands, [3, 4] or
        // [0, 1], so the test accepts either.
        Assert.True(path[0].y >= 3f && path[0].y <= 4f || path[0].y >= 0f && path[0].y <= 1f, "midpoint y " + path[0].y);

        mover.MoveBySpline(new Vector3(6f, -2f, 50f), 1f);
        EngineLoop.Run(1.2f);
        // The target z of 50 is ignored, the mover stays at z 2, and after 1.2 s of a 1 s move it
        // has arrived.
        Assert.True(Vector3.Distance(new Vector3(6f, -2f, 2f), mover.position) < 0.01f, mover.position.ToString());
    }

    [Fact]
    public void SetAlphaFadesTk2dAndTextMeshProOverTime()
    {
        var sprite = new GameObject("Sprite").AddComponent<tk2dSprite>();
        sprite.color = new Color(0.2f, 0.4f, 0.6f, 1f);
        var label = new GameObject("Label").AddComponent<tk2dTextMesh>();
        var text = new GameObject("Text").AddComponent<TextMeshPro>();
        text.text = "Hello";
        int done = 0;
        Assert.NotNull(sprite.SetAlpha(0f, 1f, () => done++));
        Assert.NotNull(label.SetAlpha(0f, 1f, () => done++));
        Assert.NotNull(text.SetAlpha(0f, 1f, () => done++));
        Assert.NotNull(text.SetMaxVisibleCharacters(2, 1f));

        EngineLoop.Run(0.5f);
        // At half of the 1 s fade, each alpha must lie roughly halfway.
        Assert.InRange(sprite.color.a, 0.3f, 0.7f);
        Assert.InRange(label.color.a, 0.3f, 0.7f);
        Assert.InRange(text.color.a, 0.3f, 0.7f);
        EngineLoop.Run(0.6f);
        Assert.Equal(3, done);
        // Only alpha changes, and RGB keeps its values.
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0f), sprite.color);
        Assert.Equal(0f, label.color.a);
        Assert.Equal(0f, text.color.a);
        Assert.Equal(2, text.maxVisibleCharacters);

        // A zero duration applies the value at once, returns no tween and does not invoke the
        // callback, so done stays 3.
        Assert.Null(sprite.SetAlpha(1f, 0f, () => done++));
        Assert.Null(text.SetAlpha(1f, 0f, () => done++));
        Assert.Null(sprite.SetColor(Color.red));
        Assert.Equal(Color.red, sprite.color);
        Assert.Equal(1f, text.color.a);
        Assert.Equal(3, done);

        Object.Destroy(sprite.gameObject);
        EngineLoop.Frame();
        // Once the object is destroyed and a frame has passed, SetAlpha returns null.
        Assert.Null(sprite.SetAlpha(0.5f, 1f));
    }
}
