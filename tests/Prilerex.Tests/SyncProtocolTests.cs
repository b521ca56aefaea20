/*
 * Checks the sync request envelopes: validation of key, offset and length, the thumbprint each
 * request hashes to, and the target path it maps to. The expected hashes are fixed values, so any
 * change to what a thumbprint or target covers fails here.
 */
using System.ComponentModel.DataAnnotations;
using Prilerex.Core;

namespace Prilerex.Tests;

public class SyncProtocolTests
{
    private static readonly ValidationContext Context = new(new object());

    [Fact]
    public void Upload_request_envelope()
    {
        var request = new SyncUploadRequest { Key = "v1/objects/abc", Length = 42 };

        Assert.Empty(request.Validate(Context));
        // Both thumbprint and target path are pinned to exact hex values; the path has one hex
        // segment under memberships/ and one under objects/.
        Assert.Equal("cc3ac1b02ec09a1dd913334409f3dc8cd7c2ea5fe63a3b17620f6d20fbf2d885", request.GetThumbprint());
        Assert.Equal(
            "memberships/aea838a40e983d97c5c11fc1959bde3d4dadd093c5392452f636a9d835653beb/objects/73475cb40a568e8da8a045ced110137e159f890ac4da883b6b17dc651b3a8049",
            request.CreateTarget().Path);
    }

    [Fact]
    public void Download_request_envelope()
    {
        var request = new SyncDownloadRequest { Key = "v1/objects/abc", Offset = 10, Length = 20 };

        Assert.Empty(request.Validate(Context));
        Assert.Equal("730823a91e3a3bfd995ebd5e1ccb0823757c85fa66741c037321dd0dab0d0577", request.GetThumbprint());
        // A range target ends in "{offset}-{offset + length}", here 10 + 20 = 30; with no length
        // it ends in "-end", and the thumbprint changes too.
        Assert.Equal("memberships/aea838a40e983d97c5c11fc1959bde3d4dadd093c5392452f636a9d835653beb/range/10-30", request.CreateTarget().Path);
        Assert.EndsWith("/range/10-end", (request with { Length = null }).CreateTarget().Path);
        Assert.NotEqual(request.GetThumbprint(), (request with { Length = null }).GetThumbprint());
    }

    [Theory]
    [InlineData("")]
    [InlineData("v1/objects/")]
    [InlineData("v1/objects/a/b")]
    [InlineData("v2/objects/abc")]
    [InlineData("objects/abc")]
    public void Keys_outside_the_object_key_format_are_refused(string key)
    {
        var upload = new SyncUploadRequest { Key = key };
        var download = new SyncDownloadRequest { Key = key };

        // Each malformed key fails with the one message that Messages.InvalidField builds: empty,
        // prefix only, a nested segment, another version, or no version prefix.
        Assert.Equal("The Key field is invalid.", Assert.Single(upload.Validate(Context)).ErrorMessage);
        Assert.Equal("The Key field is invalid.", Assert.Single(download.Validate(Context)).ErrorMessage);
    }

    [Fact]
    public void Lengths_and_offsets_out_of_range_are_refused()
    {
        // An upload length of 0 is allowed but a negative one is not; a download may leave offset
        // and length unset, but offset must not be negative, and a length, when given, must be
        // positive.
        Assert.Empty(new SyncUploadRequest { Key = "v1/objects/abc", Length = 0 }.Validate(Context));
        Assert.Equal("The Length field is invalid.",
            Assert.Single(new SyncUploadRequest { Key = "v1/objects/abc", Length = -1 }.Validate(Context)).ErrorMessage);

        var download = new SyncDownloadRequest { Key = "v1/objects/abc" };
        Assert.Empty(download.Validate(Context));
        Assert.Equal("The Offset field is invalid.", Assert.Single((download with { Offset = -1 }).Validate(Context)).ErrorMessage);
        Assert.Equal("The Length field is invalid.", Assert.Single((download with { Length = 0 }).Validate(Context)).ErrorMessage);
        // Validation does not stop at the first error: a bad key, offset and length give three
        // results.
        Assert.Equal(3, new SyncDownloadRequest { Key = "bad", Offset = -1, Length = 0 }.Validate(Context).Count());
    }
}
