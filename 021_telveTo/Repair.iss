; Recorded answers of the product's InstallShield maintenance dialogs for a silent repair
; (setup /s /f1"Repair.iss"): welcome-maintenance dialog answered "Repair" (302), then finish.
[InstallShield Silent]
Version=v7.00
File=Response File
[File Transfer]
OverwrittenReadOnly=NoToAll
[DlgOrder]
Dlg0=SdWelcomeMaint-0
Count=2
Dlg1=SdFinish-0
[SdWelcomeMaint-0]
Result=302
[SdFinish-0]
Result=1
bOpt1=0
bOpt2=0
