namespace MIBERA.Workflow.Tests {
    /// <summary>
    /// The directory's employees, set up once for all tests (the README's session adds the same rows).
    /// </summary>
    public sealed class EmployeesFixture {
        public EmployeesFixture() {
            Host.Execute("REPLACE INTO WFL_EMPLOYEES (USERNAME, EMPLOYEE_NAME, EMAIL, POSITION, DEPARTMENT) VALUES (@u1, 'John Smith', @e1, 'Engineer', 'Carbonate'), (@u2, 'Mary Jones', @e2, '241-Department Manager', 'Carbonate'), (@u3, 'Paul Brown', @e3, '221-Procurement Section Head', 'Procurement'), (@u4, 'Tom Green', @e4, '241-Department Manager', 'Maintenance')",
                ("@u1", "JSMITH"), ("@e1", "john.smith@company.example"),
                ("@u2", "MJONES"), ("@e2", "mary.jones@company.example"),
                ("@u3", "PBROWN"), ("@e3", "paul.brown@company.example"),
                ("@u4", "TGREEN"), ("@e4", "tom.green@company.example"));
        }
    }

    /// <summary>
    /// The purchase-request workflow through its host, each test on its own requisition.
    /// </summary>
    public class PurchaseRequestTests : Xunit.IClassFixture<MIBERA.Workflow.Tests.EmployeesFixture> {
        private readonly Host host = new Host();

        private MIBERA.Workflow.DocumentBase.Document Form(int requisition) {
            MIBERA.Workflow.DocumentBase.Document form = new MIBERA.Workflow.DocumentBase.Document();
            form["ctrlreqValue"] = requisition.ToString();
            form["ctrlreqText"] = "Requisition " + requisition;
            return form;
        }

        [Xunit.Fact]
        public void Submit_SendsTheRequestToTheManagerOfTheInitiatorsDepartment() {
            int requisition = Host.NewRequisition();
            this.host.Submit("JSMITH", this.Form(requisition));
            Xunit.Assert.Equal(("MJONES", "mary.jones@company.example"), this.host.Holder);
            Xunit.Assert.Null(this.host.Outcome);
            Xunit.Assert.Equal((0, null, null), Host.Requisition(requisition));
        }

        [Xunit.Fact]
        public void Approve_AtEveryStep_SendsItOn_ThenTheSectionHeadAssignsIt() {
            int requisition = Host.NewRequisition();
            this.host.Submit("JSMITH", this.Form(requisition));
            this.host.Approve();
            Xunit.Assert.Equal((1, "MJONES", null), Host.Requisition(requisition));
            Xunit.Assert.Equal("EMPLOYEEA", this.host.Holder.UserName);
            this.host.Approve();
            Xunit.Assert.Equal((2, "EMPLOYEEA", null), Host.Requisition(requisition));
            Xunit.Assert.Equal("EMPLOYEEB", this.host.Holder.UserName);
            this.host.Approve();
            Xunit.Assert.Equal("EMPLOYEEC", this.host.Holder.UserName);
            this.host.Approve();
            Xunit.Assert.Equal("EMPLOYEED", this.host.Holder.UserName);
            this.host.Approve();
            Xunit.Assert.Equal((3, "EMPLOYEED", null), Host.Requisition(requisition));
            Xunit.Assert.Equal("PBROWN", this.host.Holder.UserName);
            this.host.Approve();
            Xunit.Assert.Equal("EMPLOYEEE", this.host.Holder.UserName);
            this.host.Approve();
            Xunit.Assert.Equal("PBROWN", this.host.Holder.UserName);
            Xunit.Assert.Null(this.host.Outcome);
            this.host.Assign("KLEE");
            Xunit.Assert.Equal("KLEE", Host.Requisition(requisition).AssignedUser);
            Xunit.Assert.Equal(("JSMITH", "john.smith@company.example"), this.host.Holder);
            Xunit.Assert.Equal("completed", this.host.Outcome);
        }

        [Xunit.Theory]
        [Xunit.InlineData("True", 0)]
        [Xunit.InlineData(null, 4)]
        public void Reject_ByTheManager_ResetsOrRejectsIt_AndEndsTheWorkflow(string resetBox, int status) {
            int requisition = Host.NewRequisition();
            MIBERA.Workflow.DocumentBase.Document form = this.Form(requisition);
            if (resetBox != null) {
                form["ctrlresetckeckbox"] = resetBox;
            }
            this.host.Submit("JSMITH", form);
            this.host.Reject();
            Xunit.Assert.Equal((status, "MJONES", null), Host.Requisition(requisition));
            Xunit.Assert.Equal("JSMITH", this.host.Holder.UserName);
            Xunit.Assert.Equal("terminated: The workflow was terminated by terminateActivity1.", this.host.Outcome);
        }

        [Xunit.Theory]
        [Xunit.InlineData(1, "terminateActivity2")]
        [Xunit.InlineData(3, "terminateActivity4")]
        [Xunit.InlineData(4, "terminateActivity5")]
        public void Reject_ByEmployeeACOrD_MarksItRejected_AndEndsTheWorkflow(int approvals, string terminate) {
            int requisition = Host.NewRequisition();
            this.host.Submit("JSMITH", this.Form(requisition));
            for (int i = 0; i < approvals; i++) {
                this.host.Approve();
            }
            this.host.Reject();
            Xunit.Assert.Equal((4, "MJONES", null), Host.Requisition(requisition));
            Xunit.Assert.Equal("JSMITH", this.host.Holder.UserName);
            Xunit.Assert.Equal("terminated: The workflow was terminated by " + terminate + ".", this.host.Outcome);
        }

        [Xunit.Fact]
        public void AnEventTheWorkflowIsNotWaitingFor_IsRefused_AndNothingChanges() {
            int requisition = Host.NewRequisition();
            this.host.Submit("JSMITH", this.Form(requisition));
            Xunit.Assert.Throws<System.Workflow.Activities.EventDeliveryFailedException>(() => this.host.Assign("KLEE"));
            Xunit.Assert.Equal((0, null, null), Host.Requisition(requisition));
            Xunit.Assert.Equal("MJONES", this.host.Holder.UserName);
            this.host.Approve();
            Xunit.Assert.Equal(1, Host.Requisition(requisition).Status);
        }
    }
}
