/*
 * Sends one HTML email over SMTP with a username and password login, and reports success as a
 * bool. SendMail takes every setting from its parameters rather than from the properties, and
 * stores the message it builds in Message.
 */
using System.Text;
using System.Net.Mail;
using System.Net;

namespace BLMail
{
	public class Mail
	{
		string _host = "";
		string _loginName = "";
		string _loginPwd = "";
		string _fromMail = "";
		string _toMail = "";
		/// <summary>
		/// Each SendMail call overwrites this, so after a call it holds the last message sent or
		/// attempted.
		/// </summary>
		MailMessage _message;

		/// <summary>
		/// smtp服务器地址
		/// </summary>
		public string SmtpHost
		{
			get
			{
				return this._host;
			}
			set
			{
				this._host = value;
			}
		}
		/// <summary>
		/// 登录mail邮箱的用户名
		/// </summary>
		public string LoginName
		{
			get
			{
				return this._loginName;
			}
			set
			{
				this._loginName = value;
			}
		}
		/// <summary>
		/// 对应上面用户名的mail邮箱密码
		/// </summary>
		public string LoginPwd
		{
			get
			{
				return this._loginPwd;
			}
			set
			{
				this._loginPwd = value;
			}
		}
		/// <summary>
		/// 发送方的mail地址
		/// </summary>
		public string FromMail
		{
			get
			{
				return this._fromMail;
			}
			set
			{
				this._fromMail = value;
			}
		}
		/// <summary>
		/// 接收方的mail地址
		/// </summary>
		public string ToMail
		{
			get
			{
				return this._toMail;
			}
			set
			{
				this._toMail = value;
			}
		}
		/// <summary>
		/// 邮件内容
		/// </summary>
		public MailMessage Message
		{
			get
			{
				return this._message;
			}
			set
			{
				this._message = value;
			}
		}
		/// <summary>
		/// 发送邮件
		/// </summary>
		/// <param name="smtpHost">smtp服务器</param>
		/// <param name="loginName">登录邮件用户名</param>
		/// <param name="loginPwd">登录邮件用户密码</param>
		/// <param name="fromMail">邮件发送方</param>
		/// <param name="toMail">邮件接收方</param>
		/// <param name="strSubject">邮件主题</param>
		/// <param name="sMailBody">邮件内容</param>
		public bool SendMail(string smtpHost, string loginName, string loginPwd, string fromMail, string toMail, string strSubject, string sMailBody)
		{
			//建立一个SmtpClient客户端对象
			using SmtpClient smtp = new SmtpClient();
			smtp.Host = smtpHost;
			// Must come before Credentials is assigned, because setting this property to false
			// resets Credentials to null.
			smtp.UseDefaultCredentials = false;
			smtp.Credentials = new NetworkCredential(loginName, loginPwd);
			smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
			// 下面构造一个MailMessage对象
			_message = new MailMessage(fromMail, toMail);
			_message.Subject = strSubject;
			_message.Body = sMailBody;
			_message.SubjectEncoding = Encoding.Default;
			_message.BodyEncoding = Encoding.Default;
			// The body is sent as HTML, so the receiving client treats markup characters in
			// sMailBody as markup.
			_message.IsBodyHtml = true;
			try
			{
				smtp.Send(_message);
				return true;
			}
			catch
			{
				// Any exception from Send becomes false, and its details are discarded.
				return false;
			}

		}
	}
}
