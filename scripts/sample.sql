-- The small sample database that scripts/start.sh loads into the private MariaDB.
CREATE DATABASE IF NOT EXISTS sample;
USE sample;
CREATE TABLE customers (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(100) NOT NULL,
  email VARCHAR(100),
  created DATETIME DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY uq_customers_email (email)
);
CREATE TABLE orders (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  customer_id INT NOT NULL,
  amount DECIMAL(10,2) NOT NULL,
  note TEXT,
  KEY ix_orders_customer (customer_id),
  CONSTRAINT fk_orders_customer FOREIGN KEY (customer_id) REFERENCES customers (id)
);
INSERT INTO customers (name, email) VALUES ('Ann', 'ann@example.com'), ('Bob', 'bob@example.com');
INSERT INTO orders (customer_id, amount, note) VALUES (1, 10.50, 'first'), (1, 20.00, NULL), (2, 5.25, 'small');
CREATE VIEW customer_totals AS
  SELECT c.name, SUM(o.amount) AS total FROM customers c JOIN orders o ON o.customer_id = c.id GROUP BY c.name;
DELIMITER //
CREATE PROCEDURE add_order(IN p_customer INT, IN p_amount DECIMAL(10,2))
BEGIN
  INSERT INTO orders (customer_id, amount) VALUES (p_customer, p_amount);
END //
CREATE FUNCTION order_count(p_customer INT) RETURNS INT READS SQL DATA
BEGIN
  DECLARE n INT;
  SELECT COUNT(*) INTO n FROM orders WHERE customer_id = p_customer;
  RETURN n;
END //
CREATE TRIGGER orders_before_insert BEFORE INSERT ON orders FOR EACH ROW
BEGIN
  IF NEW.amount < 0 THEN SET NEW.amount = 0; END IF;
END //
DELIMITER ;
CREATE EVENT purge_notes ON SCHEDULE EVERY 1 DAY DO UPDATE orders SET note = NULL WHERE note = '';
