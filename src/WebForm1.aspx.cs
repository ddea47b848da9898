namespace Cam
{
    using System;
    using System.Drawing;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    public class WebForm1 : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Image Image1;
    
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 画像の大きさをここで決める
            int width  = 390;   // 画像の幅
            int height = 290;   // 画像の高さ

            // パラメータ(画素値：ピクセル)を取り出して、
            // 文字列(token)の配列にする
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int i;
            for(i = 0; i < Request.Form.Count; i++)
            {
                // A 12-character value holds two pixels and is split into two tokens.
                if(Request.Form[i].Length == 12)
                {
                    sb.Append(Request.Form[i].Substring(0,6));
                    sb.Append(",");
                    sb.Append(Request.Form[i].Substring(6));
                }
                else
                {
                    sb.Append(Request.Form[i]);
                }
                // Every value ends with a comma, which keeps token boundaries between posted
                // fields.
                sb.Append(",");
            }
            string s = sb.ToString();
            string[] token = s.Split(",".ToCharArray());

            // Bitmapオブジェクトを作る
            Bitmap bmp = new Bitmap(width, height-14);

            // 取り出したパラメータをBitmapのピクセルに書き込む
            int t = 0;
            // Rows run bottom-up from 289, but the bitmap is only 276 tall, so SetPixel throws for
            // y from 276 to 289 and the empty catch swallows it: the first 14 rows are cropped.
            for(int y = height - 1; y >= 0; y--)
            {
                for(int x = 0; x < width; x++)
                {
                    try
                    {
                        if(t < token.Length)
                        {
                            // Tokens are parsed as hex ARGB, so six digits give alpha 0, e.g.
                            // "FF0000" becomes 0x00FF0000.
                            Color c = Color.FromArgb(Convert.ToInt32(token[t], 16));
                            bmp.SetPixel(x, y, c);
                        }
                    }
                    catch
                    {
                    }
                    // t advances even when a pixel fails, so every row consumes exactly width
                    // tokens and later rows stay aligned.
                    t++;
                }
            }

            // もしフォルダがなかったら、フォルダ(images)を作る
            string path = Server.MapPath("./") + "/images/";
            if(!System.IO.Directory.Exists(path))
                System.IO.Directory.CreateDirectory(path);
            // 生成したBitmapデータを保存する
            string FileName = Guid.NewGuid().ToString() + ".jpg";
            // A new GUID name keeps concurrent requests from overwriting each other's files.
            bmp.Save(path + "/" + FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            bmp.Dispose();

            // 生成したBitmapファイルのパスをイメージに張り付ける
            Image1.ImageUrl = "images/" + FileName;

            // デバッグのためにサイズを確認
            Response.Write(width.ToString() + " " + height.ToString());
        }

        #region Web フォーム デザイナで生成されたコード 
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///		デザイナ サポートに必要なメソッドです。このメソッドの内容をコード エディタで
        ///		変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
