-- Sample data for the tsbPay database, run after src/Pay.DAT/sql when the stand-in creates it.
-- These rows stand for what the wider system's other modules write (applications, decisions and
-- their details, estimates, prepayments, carry-overs), so that the payment pages can be tried.
-- Year 114; application 1 is a plain case, application 3 carries application 2 over.

INSERT INTO tsbApply (tsbYear, tsbApplyNo, tsbTrustSubsidyName, tsbKindNum, tsbPlanCode, tsbBgtYear, tsbBgtMonth, tsbApplyWordNum, tsbLastApplyWordNum, tsbMarkDate, tsbWorkUnitNo, tsbWorkUserNo, tsbMoney, tsbMemo, tsbPassFlag, tsbPassDTime, IsTransfer, IsInterest)
VALUES (114, 1, N'社區照顧關懷據點', 'Case', '0201', 114, 1, '11400001', NULL, '2025-01-06', '21', N'user1', 150000, N'委辦補助', '1', '2025-01-07', '0', '0');
INSERT INTO tsbApply (tsbYear, tsbApplyNo, tsbTrustSubsidyName, tsbKindNum, tsbPlanCode, tsbBgtYear, tsbBgtMonth, tsbApplyWordNum, tsbLastApplyWordNum, tsbMarkDate, tsbWorkUnitNo, tsbWorkUserNo, tsbMoney, tsbMemo, tsbPassFlag, tsbPassDTime, IsTransfer, IsInterest)
VALUES (114, 2, N'資訊系統維護', 'Case', '0102', 114, 2, '11400002', NULL, '2025-02-03', '10', N'user1', 80000, N'維護合約', '1', '2025-02-04', '2', '0');
INSERT INTO tsbApply (tsbYear, tsbApplyNo, tsbTrustSubsidyName, tsbKindNum, tsbPlanCode, tsbBgtYear, tsbBgtMonth, tsbApplyWordNum, tsbLastApplyWordNum, tsbMarkDate, tsbWorkUnitNo, tsbWorkUserNo, tsbMoney, tsbMemo, tsbPassFlag, tsbPassDTime, IsTransfer, IsInterest)
VALUES (114, 3, N'資訊系統維護(保留)', 'Case', '0102', 114, 7, '11400003', '11400002', '2025-07-01', '10', N'user1', 50000, N'保留結轉', '1', '2025-07-02', '1', '0');

INSERT INTO tsbDecide (tsbYear, tsbApplyNo, tsbDecideNo, tsbDecideDate, tsbWorkUnitNo, tsbWorkUserNo, tsbMoney, tsbMemo, tsbPassFlag, tsbPassDTime, tsbDecideFlag)
VALUES (114, 1, 1, '2025-01-10', '21', N'user1', 150000, N'核定', '1', '2025-01-10', '1');
INSERT INTO tsbDecide (tsbYear, tsbApplyNo, tsbDecideNo, tsbDecideDate, tsbWorkUnitNo, tsbWorkUserNo, tsbMoney, tsbMemo, tsbPassFlag, tsbPassDTime, tsbDecideFlag)
VALUES (114, 2, 1, '2025-02-10', '10', N'user1', 80000, N'核定', '1', '2025-02-10', '1');
INSERT INTO tsbDecide (tsbYear, tsbApplyNo, tsbDecideNo, tsbDecideDate, tsbWorkUnitNo, tsbWorkUserNo, tsbMoney, tsbMemo, tsbPassFlag, tsbPassDTime, tsbDecideFlag)
VALUES (114, 3, 1, '2025-07-03', '10', N'user1', 50000, N'保留核定', '1', '2025-07-03', '1');

INSERT INTO tsbDecideDtl (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbBgtKind, tsbBgtYear, tsbBgtMonth, tsbPayeeNo, tsbPayeeName, tsbOutlayYear, tsbOutlayCode, tsbBgtSourceCode, tsbAccKind, tsbBizCode, tsbMoney, tsbMoney1, tsbMoneyTotal, tsbMemo, tsbPlanCode, tsbBgtDepCode, tsbCaseKind)
VALUES (114, 1, 1, 1, 1, '1', 114, 1, '12345678', N'幸福協會', 114, '41', '1', '1', '03', 100000, 0, 100000, N'第一期', '0201', '21', '1');
INSERT INTO tsbDecideDtl (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbBgtKind, tsbBgtYear, tsbBgtMonth, tsbPayeeNo, tsbPayeeName, tsbOutlayYear, tsbOutlayCode, tsbBgtSourceCode, tsbAccKind, tsbBizCode, tsbMoney, tsbMoney1, tsbMoneyTotal, tsbMemo, tsbPlanCode, tsbBgtDepCode, tsbCaseKind)
VALUES (114, 1, 2, 1, 2, '1', 114, 1, '87654321', N'快樂基金會', 114, '41', '1', '1', '03', 50000, 0, 50000, N'第二期', '0201', '21', '1');
INSERT INTO tsbDecideDtl (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbBgtKind, tsbBgtYear, tsbBgtMonth, tsbPayeeNo, tsbPayeeName, tsbOutlayYear, tsbOutlayCode, tsbBgtSourceCode, tsbAccKind, tsbBizCode, tsbMoney, tsbMoney1, tsbMoneyTotal, tsbMemo, tsbPlanCode, tsbBgtDepCode, tsbCaseKind)
VALUES (114, 2, 1, 1, 1, '1', 114, 2, '22223333', N'資訊公司', 114, '21', '1', '1', '01', 80000, 0, 80000, N'維護費', '0102', '10', '1');
INSERT INTO tsbDecideDtl (tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbBgtKind, tsbBgtYear, tsbBgtMonth, tsbPayeeNo, tsbPayeeName, tsbOutlayYear, tsbOutlayCode, tsbBgtSourceCode, tsbAccKind, tsbBizCode, tsbMoney, tsbMoney1, tsbMoneyTotal, tsbMemo, tsbPlanCode, tsbBgtDepCode, tsbCaseKind)
VALUES (114, 3, 1, 1, 1, '1', 114, 7, '22223333', N'資訊公司', 114, '21', '1', '1', '01', 50000, 0, 50000, N'保留維護費', '0102', '10', '1');

INSERT INTO tsbTransfer VALUES (114, 2, 1, 1, 1, '11400002', '0', 114, 2, 1, 1, 1, '11400002', NULL);
INSERT INTO tsbTransfer VALUES (114, 3, 1, 1, 1, '11400003', '1', 114, 2, 1, 1, 1, '11400002', NULL);

INSERT INTO tsbPrePay (tsbYear, tsbApplyNo, tsbDecideNo, tsbPrePayYear, tsbPrePayNo, tsbMarkDate, tsbWorkUnitNo, tsbWorkUserNo, tsbMoney, tsbMemo, tsbPassFlag, tsbPassDTime)
VALUES (114, 1, 1, 114, 1, '2025-01-15', '21', N'user1', 30000, N'預撥第一期', '1', '2025-01-16');
INSERT INTO tsbPrePayDtl (tsbYear, tsbApplyNo, tsbDecideNo, tsbPrePayYear, tsbPrePayNo, tsbApplySeq, tsbDecideSeq, tsbPayeeNo, tsbPayeeName, tsbOutlayYear, tsbOutlayCode, tsbBgtSourceCode, tsbAccKind, tsbBizCode, tsbMoney, tsbMemo, tsbPlanCode, tsbPayNoMapping)
VALUES (114, 1, 1, 114, 1, 1, 1, '12345678', N'幸福協會', 114, '41', '1', '1', '03', 30000, N'預撥', '0201', 1);
INSERT INTO tsbPrePay (tsbYear, tsbApplyNo, tsbDecideNo, tsbPrePayYear, tsbPrePayNo, tsbMarkDate, tsbWorkUnitNo, tsbWorkUserNo, tsbMoney, tsbMemo, tsbPassFlag, tsbPassDTime)
VALUES (114, 2, 1, 114, 1, '2025-03-01', '10', N'user1', 20000, N'預撥維護費', '1', '2025-03-02');
INSERT INTO tsbPrePayDtl (tsbYear, tsbApplyNo, tsbDecideNo, tsbPrePayYear, tsbPrePayNo, tsbApplySeq, tsbDecideSeq, tsbPayeeNo, tsbPayeeName, tsbOutlayYear, tsbOutlayCode, tsbBgtSourceCode, tsbAccKind, tsbBizCode, tsbMoney, tsbMemo, tsbPlanCode, tsbPayNoMapping)
VALUES (114, 2, 1, 114, 1, 1, 1, '22223333', N'資訊公司', 114, '21', '1', '1', '01', 20000, N'預撥', '0102', 1);

INSERT INTO tsbEstimate (tsbYear, tsbEstimateNo, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbBgtKind, tsbBgtYear, tsbBgtMonth, tsbPayeeNo, tsbPayeeName, tsbPlanCode, tsbOutlayYear, tsbOutlayCode, tsbBgtSourceCode, tsbAccKind, tsbBizCode, tsbEstimateMoney, tsbEstimateUnPay, tsbPreMoney, tsbPassFlag, tsbPassDTime, tsbEstimateDate, tsbEstimateType)
VALUES (114, 1, 1, 2, 1, 2, '1', 114, 6, '87654321', N'快樂基金會', '0201', 114, '41', '1', '1', '03', 20000, 20000, 0, '1', '2025-06-30', '2025-06-30', '1');
INSERT INTO tsbEstimate (tsbYear, tsbEstimateNo, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbBgtKind, tsbBgtYear, tsbBgtMonth, tsbPayeeNo, tsbPayeeName, tsbPlanCode, tsbOutlayYear, tsbOutlayCode, tsbBgtSourceCode, tsbAccKind, tsbBizCode, tsbEstimateMoney, tsbEstimateUnPay, tsbPreMoney, tsbPassFlag, tsbPassDTime, tsbEstimateDate, tsbEstimateType)
VALUES (114, 2, 2, 1, 1, 1, '1', 114, 6, '22223333', N'資訊公司', '0102', 114, '21', '1', '1', '01', 10000, 10000, 0, '1', '2025-06-30', '2025-06-30', '1');
