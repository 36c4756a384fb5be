/*
 * Supplies a stylesheet, as one string, for displaying HTML written by the Quill editor. It starts
 * with fixed rules for spacing, lists, quotes, code, links, images, alignment, direction, sizes
 * and fonts, then appends generated rules for indent levels.
 */
namespace Student360Mobile.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// Style rules (no style tag) for HTML written by the Quill rich-text editor inside a "ql-editor" div.
        /// </summary>
        public static string GetQuillCSS()
        {
            // Editor padding is 0 here, so the surrounding page decides the margins around the
            // text.
            var css = ".ql-editor{box-sizing:border-box;line-height:1.42;padding:0;white-space:pre-wrap;word-wrap:break-word;tab-size:4}\n" +
                ".ql-editor p,.ql-editor ol,.ql-editor ul,.ql-editor pre,.ql-editor blockquote,.ql-editor h1,.ql-editor h2,.ql-editor h3,.ql-editor h4,.ql-editor h5,.ql-editor h6{margin:0;padding:0}\n" +
                ".ql-editor ol,.ql-editor ul{padding-left:1.5em}\n" +
                ".ql-editor blockquote{border-left:4px solid #ccc;margin:5px 0;padding-left:16px}\n" +
                ".ql-editor pre.ql-syntax,.ql-editor code{background-color:#f0f0f0;border-radius:3px;font-family:monospace}\n" +
                ".ql-editor a{text-decoration:underline}\n" +
                ".ql-editor img{max-width:100%}\n" +
                ".ql-align-center{text-align:center}.ql-align-right{text-align:right}.ql-align-justify{text-align:justify}\n" +
                ".ql-direction-rtl{direction:rtl;text-align:inherit}\n" +
                ".ql-size-small{font-size:.75em}.ql-size-large{font-size:1.5em}.ql-size-huge{font-size:2.5em}\n" +
                ".ql-font-serif{font-family:Georgia,Times New Roman,serif}.ql-font-monospace{font-family:Monaco,Courier New,monospace}\n";
            // Each indent level adds 3em: .ql-indent-1 gets 3em and .ql-indent-8 gets 24em. Class
            // names above level 8 get no rule, so such text shows no indent.
            for (int i = 1; i <= 8; i++)
            {
                css += ".ql-indent-" + i + "{padding-left:" + (3 * i) + "em}\n";
            }
            return css;
        }
    }
}
