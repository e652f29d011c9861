-- tsbPay database: the code tables that the payment pages list (year 114 code version).

INSERT INTO codPlanCode (codCodeVer, plnPlanCode, plnPlanName, plnLevel, plnLevelEnd) VALUES (114, '01', N'一般行政', 1, 1);
INSERT INTO codPlanCode (codCodeVer, plnPlanCode, plnPlanName, plnLevel, plnLevelEnd) VALUES (114, '0101', N'行政管理', 2, 99);
INSERT INTO codPlanCode (codCodeVer, plnPlanCode, plnPlanName, plnLevel, plnLevelEnd) VALUES (114, '0102', N'資訊管理', 2, 99);
INSERT INTO codPlanCode (codCodeVer, plnPlanCode, plnPlanName, plnLevel, plnLevelEnd) VALUES (114, '02', N'補助計畫', 1, 1);
INSERT INTO codPlanCode (codCodeVer, plnPlanCode, plnPlanName, plnLevel, plnLevelEnd) VALUES (114, '0201', N'委辦補助', 2, 99);

INSERT INTO codOutlayCode (codCodeVer, oulOutlayCode, oulOutlayName, oulLevel) VALUES (114, '2', N'業務費', 1);
INSERT INTO codOutlayCode (codCodeVer, oulOutlayCode, oulOutlayName, oulLevel) VALUES (114, '21', N'一般事務費', 2);
INSERT INTO codOutlayCode (codCodeVer, oulOutlayCode, oulOutlayName, oulLevel) VALUES (114, '22', N'委辦費', 2);
INSERT INTO codOutlayCode (codCodeVer, oulOutlayCode, oulOutlayName, oulLevel) VALUES (114, '4', N'獎補助費', 1);
INSERT INTO codOutlayCode (codCodeVer, oulOutlayCode, oulOutlayName, oulLevel) VALUES (114, '41', N'對國內團體之捐助', 2);

INSERT INTO codDepartName (dptCode, dptName) VALUES ('10', N'秘書室');
INSERT INTO codDepartName (dptCode, dptName) VALUES ('14', N'會計室');
INSERT INTO codDepartName (dptCode, dptName) VALUES ('21', N'業務組');
-- The PAY employees' departments, which the sign-in sets as the user's unit (default_UnitNo).
INSERT INTO codDepartName (dptCode, dptName) VALUES ('ADM', N'Administration');
INSERT INTO codDepartName (dptCode, dptName) VALUES ('FIN', N'Finance');
INSERT INTO codDepartName (dptCode, dptName) VALUES ('OPS', N'Operations');

INSERT INTO codBgtOrigin (orgCode, orgName) VALUES ('1', N'公務預算');
INSERT INTO codBgtOrigin (orgCode, orgName) VALUES ('2', N'基金預算');
INSERT INTO codBgtOrigin (orgCode, orgName) VALUES ('3', N'自籌款');

INSERT INTO codAccKindName (accKind, accKindName) VALUES ('1', N'經常門');
INSERT INTO codAccKindName (accKind, accKindName) VALUES ('2', N'資本門');

INSERT INTO codBizName (codCodeVer, BizCode, BizName) VALUES (114, '01', N'一般業務');
INSERT INTO codBizName (codCodeVer, BizCode, BizName) VALUES (114, '02', N'委辦業務');
INSERT INTO codBizName (codCodeVer, BizCode, BizName) VALUES (114, '03', N'補助業務');
