// 用法：example smtpHost loginName loginPwd fromMail toMail strSubject sMailBody
System.Console.WriteLine(new BLMail.Mail().SendMail(args[0], args[1], args[2], args[3], args[4], args[5], args[6]));
