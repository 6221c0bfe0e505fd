/*
 * Tests Mail.SendMail end to end against an in-process SMTP server on loopback port 25 that only
 * accepts the login user/secret. Each test instance starts the server in its constructor and stops
 * it in Dispose. Every message the server accepts is parsed and added to Store.Received, which the
 * tests then inspect. With the right password, SendMail must return true and store exactly one
 * message whose addresses, subject and HTML body match; with a wrong password it must return false
 * and store nothing.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Protocol;
using SmtpServer.Storage;
using Xunit;

namespace BLMail.Tests
{
	/// <summary>
	/// 保存收到的邮件
	/// </summary>
	class Store : MessageStore
	{
		public List<MimeMessage> Received = new List<MimeMessage>();

		public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken token)
		{
			// The raw message bytes are copied into an array and parsed with MimeKit. Returning Ok
			// tells the client the message was accepted.
			Received.Add(MimeMessage.Load(new MemoryStream(buffer.ToArray())));
			return Task.FromResult(SmtpResponse.Ok);
		}
	}

	/// <summary>
	/// 每个测试在127.0.0.1:25上启动一个要求登录的真实SMTP服务器
	/// </summary>
	public class MailTests : IDisposable
	{
		readonly Store _store = new Store();
		readonly SmtpServer.SmtpServer _server;

		public MailTests()
		{
			var options = new SmtpServerOptionsBuilder().ServerName("localhost")
				.Endpoint(b => b.Endpoint(new IPEndPoint(IPAddress.Loopback, 25)).AllowUnsecureAuthentication().AuthenticationRequired())
				.Build();
			var services = new SmtpServer.ComponentModel.ServiceProvider();
			services.Add(_store);
			services.Add(new DelegatingUserAuthenticator((user, pwd) => user == "user" && pwd == "secret"));
			_server = new SmtpServer.SmtpServer(options, services);
			// StartAsync is not awaited, so the server keeps running in the background while the
			// tests send mail.
			_server.StartAsync(CancellationToken.None);
		}

		public void Dispose()
		{
			_server.Shutdown();
			// Waiting for shutdown to finish lets the next test's server bind the same port.
			_server.ShutdownTask.Wait();
		}

		bool Send(string pwd)
		{
			return new Mail().SendMail("127.0.0.1", "user", pwd, "from@example.com", "to@example.com", "测试主题", "<b>你好</b>");
		}

		[Fact]
		public void SendMailDeliversHtmlMail()
		{
			Assert.True(Send("secret"));
			var mail = Assert.Single(_store.Received);
			Assert.Equal("from@example.com", mail.From.Mailboxes.Single().Address);
			Assert.Equal("to@example.com", mail.To.Mailboxes.Single().Address);
			Assert.Equal("测试主题", mail.Subject);
			// TrimEnd allows for any trailing line break that the body picks up in transport.
			Assert.Equal("<b>你好</b>", mail.HtmlBody.TrimEnd());
		}

		[Fact]
		public void SendMailWithWrongPasswordReturnsFalse()
		{
			Assert.False(Send("wrong"));
			Assert.Empty(_store.Received);
		}
	}
}
