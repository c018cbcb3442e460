CREATE TABLE userdata (ID INTEGER PRIMARY KEY, kahao TEXT, name TEXT, tel TEXT, sex TEXT, dengji TEXT, shengri TEXT, dizhi TEXT, qq TEXT, email TEXT, riqi TEXT, money REAL, cishu TEXT, beizhu TEXT, zhuangtai TEXT, jifen REAL);
CREATE TABLE dengji (ID INTEGER PRIMARY KEY, name TEXT, jifen REAL);
CREATE TABLE add_event (ID INTEGER PRIMARY KEY, name TEXT, leixing TEXT, tiaojian TEXT, zhi TEXT, email TEXT, sms TEXT, biaoti TEXT, riqi TEXT, zhuangtai TEXT DEFAULT '0');
CREATE TABLE sms_muban_new (ID INTEGER PRIMARY KEY, mubantitle TEXT, leixing TEXT, muban TEXT);
CREATE TABLE c_showCPlist (ID INTEGER PRIMARY KEY, name TEXT, c_id TEXT, email TEXT, sms TEXT, smstext TEXT);
CREATE TABLE email_seed_jilu (timer TEXT, to_mail TEXT, from_mail TEXT, biaoti TEXT, body TEXT, zhuangtai TEXT);
