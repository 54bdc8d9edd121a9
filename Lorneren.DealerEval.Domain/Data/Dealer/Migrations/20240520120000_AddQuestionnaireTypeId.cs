/*
 * Adds a required integer QuestionnaireTypeId column to Questionnaires and to Evaluations; Down
 * removes both columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Lorneren.DealerEval.Domain.Data.Dealer.Migrations
{
    /// <inheritdoc />
    public partial class AddQuestionnaireTypeId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows receive the default value 1, which a new non-nullable column needs.
            migrationBuilder.AddColumn<int>(
                name: "QuestionnaireTypeId",
                table: "Questionnaires",
                type: "INTEGER",
                nullable: false,
                defaultValue: 1);

            // Evaluations get the same column and the same default as Questionnaires, so existing
            // questionnaires and evaluations start with equal values.
            migrationBuilder.AddColumn<int>(
                name: "QuestionnaireTypeId",
                table: "Evaluations",
                type: "INTEGER",
                nullable: false,
                defaultValue: 1);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down discards the stored type values of both tables.
            migrationBuilder.DropColumn(
                name: "QuestionnaireTypeId",
                table: "Questionnaires");

            migrationBuilder.DropColumn(
                name: "QuestionnaireTypeId",
                table: "Evaluations");
        }
    }
}
